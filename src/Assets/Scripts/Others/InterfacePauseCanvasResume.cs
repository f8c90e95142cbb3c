/*
 * Resume-button handler that forwards to ResumeGame with positive set. It still has no effect
 * during a forever pause or while the menu animates.
 */
using UnityEngine;

public class InterfacePauseCanvasResume : MonoBehaviour
{
    public GameObject pauseCanvas;

    //==========================================================================
    // Functional Group
    //==========================================================================

    public void PauseCanvasResume()
    {
        pauseCanvas.GetComponent<InterfacePauseCanvas>().ResumeGame(true);
    }
}
