/*
 * Sends the player to the next level. InteractE copies the player's items, stats and coins into
 * the cross-scene object, then loads the Level1 scene. Buffs on the player are ended first.
 * levelID is incremented, which ScalePrice uses to raise prices in the new scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractablePortal : InteractableBasic
{

    #region Interactions

    public override void OnStart()
    {
        base.OnStart();
    }

    public override void InteractE()
    {
        base.InteractE();

        // Stats are copied before LoadScene so they are read from this scene's player.
        SaveStats();

        SceneManager.LoadScene("Level1");
    }

    #endregion

    #region Cross Scene Saving

    private void SaveStats()
    {
        Item[] items = controllerScript.main_Player.GetComponentsInChildren<Item>();

        foreach (var item in items)
        {
            // Items are reparented onto the cross-scene object, so they no longer sit under the
            // player when the scene changes.
            item.gameObject.transform.SetParent(crossScene.gameObject.transform);
            item.gameObject.transform.localPosition = Vector3.zero;
        }

        BuffBasic[] buffs = controllerScript.main_Player.GetComponentsInChildren<BuffBasic>();

        foreach (var item in buffs)
        {
            item.OnEnd();
        }

        UnitStatsManager mainStatsManager = controllerScript.main_Player.GetComponent<UnitStatsManager>();

        crossScene.levelID++;
        crossScene.playerID = mainStatsManager.playerID;
        crossScene.blueCoin = mainStatsManager.blueCoin;
        crossScene.goldCoin = mainStatsManager.goldCoin;

        crossScene.maxHp = mainStatsManager.maxHp;
        crossScene.currentHp = mainStatsManager.currentHp;

        crossScene.maxArmor = mainStatsManager.maxArmor;
        crossScene.currentArmor = mainStatsManager.currentArmor;

        crossScene.maxMana = mainStatsManager.maxMana;
        crossScene.currrentMana = mainStatsManager.currrentMana;

        crossScene.criticalChance = mainStatsManager.criticalChance;
    }

    #endregion
}
