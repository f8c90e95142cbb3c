/*
 * Each E press gives the player a random 5 to 19 gold if it has a UnitStatsManager; the integer
 * range excludes 20.
 */
using UnityEngine;

public class InteractableTV : InteractableBasic
{
    #region Interactions

    public override void InteractE()
    {
        base.InteractE();

        UnitStatsManager statsManager = encounteredPlayer.GetComponent<UnitStatsManager>();
        if (statsManager)
        {
            statsManager.GoldIncome(Random.Range(5, 20));
        }
    }

    #endregion
}
