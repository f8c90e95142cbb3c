/*
 * On Start, places the camera at the character-select pose. When StartCharacterSelect is called,
 * it begins revealing the character-select screen and switches the camera's music to the room
 * track.
 */
using UnityEngine;

public class InterfaceStartCharacterSelect : MonoBehaviour
{
    GameControllerScript controllerScript;

    //==========================================================================
    // Mono Function Group
    //==========================================================================

    // Use this for initialization
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();

        // Set Camera Position
        controllerScript.cameraStick.transform.position = controllerScript.characterSelectCameraPos;
        // The Euler angles stored on the controller become the rotation. HidePreviewMenuCoro later
        // moves the camera back to this same position.
        controllerScript.cameraStick.transform.rotation = Quaternion.Euler(controllerScript.characterSelectCameraRot);
    }

    //==========================================================================
    // Functional Group
    //==========================================================================

    // Start character select
    public void StartCharacterSelect()
    {
        controllerScript.characterSelectInterface.GetComponent<InterfaceCharacterSelect>().InitCharacterSelect();

        AudioSource camAudioSource = controllerScript.main_Camera.gameObject.GetComponent<AudioSource>();
        // Replaces whatever clip the camera's AudioSource held and restarts playback.
        camAudioSource.clip = controllerScript.bgmRoom;
        camAudioSource.Play();
    }
}
