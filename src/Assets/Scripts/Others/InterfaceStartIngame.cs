/*
 * Starts play from character select by turning the selected dummy into the controllable player
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceStartIngame : MonoBehaviour
{
    public GameObject characterSelectCanvas;
    GameControllerScript controllerScript;

    // Use this for initialization
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    public void StartLobbyGame()
    {
        InterfaceCharacterSelect canvasScript = characterSelectCanvas.GetComponent<InterfaceCharacterSelect>();

        if (canvasScript)
        {
            InterfaceCharacterDummy dummyScript = canvasScript.characterDummySelected;

            // Nothing happens unless a preview has selected a dummy whose id indexes
            // characterList.
            if (dummyScript && dummyScript.characterID < controllerScript.characterList.Length)
            {
                dummyScript.gameObject.SetActive(false);
                // The dummy is hidden and the prefab is spawned at its exact position and
                // rotation, so the real character takes its place.
                GameObject finalSelectCharacter = Instantiate(controllerScript.characterList[dummyScript.characterID], dummyScript.transform.position, dummyScript.transform.rotation);

                // Registered on the controller before stats setup, so scripts that read
                // main_Player, such as the lobby exit and fridge handlers, see the new instance.
                controllerScript.main_Player = finalSelectCharacter;
                UnitStatsManager tempStatsManager = finalSelectCharacter.GetComponent<UnitStatsManager>();
                tempStatsManager.InitialAddress();
                tempStatsManager.SetToInitStats();

                // Hide Cursor and preventMouseLeaveWindow
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                // Hands over to ChangeCanvas on the InterfaceUIMethods attached to this same
                // object.
                GetComponent<InterfaceUIMethods>().ChangeCanvas();
            }
        }
    }
}
