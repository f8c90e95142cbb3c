/*
 * On start, triggers the level-start loading screen through the InterfaceUIMethods on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceLevelStart : MonoBehaviour
{
    private InterfaceUIMethods uIMethods;

    private void Start()
    {
        uIMethods = GetComponent<InterfaceUIMethods>();
        StartLoading();
    }

    private void StartLoading()
    {
        if (uIMethods)
        {
            // Called here because that component's own Start may not have run yet.
            uIMethods.InitialAddress();
            uIMethods.ChangeCanvas();
        }
    }
}
