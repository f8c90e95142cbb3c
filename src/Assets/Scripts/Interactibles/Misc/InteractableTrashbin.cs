/*
 * Each E press asks the player's PlayerItemController to remove an item.
 */
using UnityEngine;

public class InteractableTrashbin : InteractableBasic
{
    #region Interactions

    public override void InteractE()
    {
        base.InteractE();

        encounteredPlayer.GetComponent<PlayerItemController>().RemoveItem();
    }

    #endregion
}
