/*
 * Back-button handler that closes the character preview by calling ExitPreviewMenu with positive
 * set, so no Escape press is needed.
 */
using UnityEngine;

public class InterfaceCharacterSelectMenuBack : MonoBehaviour
{
    public GameObject characterSelectCanvas;
    InterfaceCharacterSelect characterSelect;

    void Start()
    {
        characterSelect = characterSelectCanvas.GetComponent<InterfaceCharacterSelect>();
    }

    public void CharacterSelectMenuBack()
    {
        characterSelect.ExitPreviewMenu(true);
    }
}
