/*
 * Button handler that credits 5000 blue coins to the current player's UnitStatsManager. It does
 * nothing until a player has been assigned to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceFridgeBuy : MonoBehaviour
{
    GameControllerScript controllerScript;

    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    public void Buy()
    {
        // Check of player exist
        if (controllerScript.main_Player)
        {
            // add blue coin
            controllerScript.main_Player.GetComponent<UnitStatsManager>().BlueIncome(5000);
        }
    }
}
