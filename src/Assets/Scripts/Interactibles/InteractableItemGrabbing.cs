/*
 * Turns an Item into a pickup. OnStart copies the Item's quality. OnGrab hands the Item to the
 * player's PlayerItemController, then parents this object to the player and hides it.
 */
using UnityEngine;

public class InteractableItemGrabbing : InteractableGrabbing
{
    private Item item;

    #region Interactions

    public override void OnStart()
    {
        base.OnStart();

        item = GetComponent<Item>();

        quality = item.quality;
    }

    public override void OnGrab()
    {
        base.OnGrab();

        PlayerItemController itemController = encounteredPlayer.GetComponent<PlayerItemController>();
        itemController.InitialAddress();

        if (!item)
        {
            item = GetComponent<Item>();
        }

        // If the controller refuses the item, the object stays in the world unchanged.
        if (!itemController.GrabNewItem(item))
            return;

        transform.SetParent(encounteredPlayer.transform);
        transform.localPosition = Vector3.zero;

        entity.SetActive(false);
        GetComponent<SphereCollider>().enabled = false;

        isGrabbed = true;

        // Cleared so the object costs nothing if it is later reactivated and grabbed again.
        isShopping = false;
    }

    #endregion
}
