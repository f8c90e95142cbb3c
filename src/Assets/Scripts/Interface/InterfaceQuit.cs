/*
 * Exposes a public method that quits the application.
 */
using UnityEngine;

public class InterfaceQuit : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
