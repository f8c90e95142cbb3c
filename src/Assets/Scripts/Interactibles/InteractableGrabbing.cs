/*
 * Adds pickup and purchase logic. InteractE resolves the player's UnitStatsManager, charges the
 * prices when isShopping, and calls the OnGrab hook only if payment went through; subclasses put
 * their effect in OnGrab. isGrabbed blocks further presses until Reactivate returns the object to
 * the world.
 */
using UnityEngine;

public class InteractableGrabbing : InteractableBasic
{
    public GameObject entity;
    public GrabbingQuality quality;

    [HideInInspector] public UnitStatsManager statsManager;
    [HideInInspector] public bool isGrabbed;

    #region Interactions

    public override void OnStart()
    {
        base.OnStart();
    }

    public override void InteractE()
    {
        base.InteractE();

        if (isGrabbed) return;

        bool isOrdered = true;

        statsManager = encounteredPlayer.GetComponent<UnitStatsManager>();
        // InitialAddress runs before the coin and HP fields are read.
        statsManager.InitialAddress();

        // The checks short-circuit: gold, blue and max-HP costs are tried in that order and stop
        // at the first failure. The HP price must be below maxHp, so with maxHp 6 a priceHp of 6
        // is refused.
        if (isShopping)
        {
            // nothing is charged unless every price can be paid
            if (price > statsManager.goldCoin || priceBlue > statsManager.blueCoin || priceHp >= statsManager.maxHp ||
                !statsManager.GoldCost(price) || !statsManager.BlueCost(priceBlue) || !statsManager.UpdateMaxHp(-priceHp))
            {
                isOrdered = false;
            }
        }

        if (isOrdered)
        {
            OnGrab();
        }
    }

    public virtual void OnGrab() { }

    /// <summary>
    /// Undoes a grab: detaches the object, shows the model, re-enables the trigger collider so
    /// players are detected again, and restarts every CircleBehavior under entity.
    /// </summary>
    public void Reactivate()
    {
        isGrabbed = false;
        transform.SetParent(null);
        entity.SetActive(true);
        GetComponent<SphereCollider>().enabled = true;

        CircleBehavior[] circles = entity.GetComponentsInChildren<CircleBehavior>();
        foreach (var item in circles)
        {
            item.RestartCircle();
        }
    }

    #endregion
}
