/*
 * Exit-button handler that returns to the lobby. It detaches the current player's items, zeroes
 * the values held on the cross-scene object, then loads the "Lobby" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


// Storage the base UI function

public class InterfaceBackHome : MonoBehaviour
{
    //==========================================================================
    // Functional Group
    //==========================================================================

    // When Exit button pressed
    public void BackHome()
    {
        GameControllerScript controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        CrossSceneScript crossScript = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();

        // Set players items to free
        Item[] playerItems = controllerScript.main_Player.GetComponentsInChildren<Item>();

        // Only items on active objects are found, since GetComponentsInChildren skips inactive
        // ones by default. Each item is moved to the scene root and, having no parent, is placed
        // at the world origin.
        foreach (Item currentItem in playerItems)
        {
            // Add it to root child
            currentItem.gameObject.transform.SetParent(null);

            // Make the weapon to (0, 0, 0)
            currentItem.gameObject.transform.localPosition = Vector3.zero;
        }

        UnitStatsManager tempPlayerStatsManager = controllerScript.main_Player.GetComponent<UnitStatsManager>();

        // Every carried value is reset to zero before the scene changes.
        crossScript.levelID = 0;

        crossScript.playerID = 0;
        crossScript.blueCoin = 0;
        crossScript.goldCoin = 0;
        crossScript.maxHp = 0;
        crossScript.currentHp = 0;
        crossScript.maxArmor = 0;
        crossScript.currentArmor = 0;
        crossScript.maxMana = 0;
        crossScript.currrentMana = 0;
        crossScript.criticalChance = 0.0f;

        SceneManager.LoadScene("Lobby");
    }
}
