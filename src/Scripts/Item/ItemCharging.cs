/*
 * Turns the basic gun into a charge-and-release weapon. While in use and not cooling down, Charge
 * raises currentChargingRate from 0 toward 1. StopUse records a release, and the next
 * ShootConstraints call allows the shot, copies the rate into latestChargingRate and resets
 * charging.
 */
using UnityEngine;

public class ItemCharging : ItemBasicGun
{
    public float chargingDuration;//蓄力時間
    [HideInInspector]
    public float currentChargingRate;//當前的蓄力時間
    [HideInInspector]
    public float latestChargingRate;
    bool released;

    public override void OnStart()
    {
        base.OnStart();
        currentChargingRate = 0f;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Charge();
    }

    void Charge()
    {
        if (!isUsing || shootDelta != 0)
        {
            return;
        }
        // The rate rises by 1/chargingDuration per second and is clamped at 1. For example,
        // chargingDuration 2 fills half the charge per second and is full after 2 seconds.
        if (currentChargingRate < 1)
            currentChargingRate = Mathf.Min(currentChargingRate + 1f / chargingDuration * Time.deltaTime, 1f);
    }

    public override bool ShootConstraints()
    {
        if (released)
        {
            // Taken before the reset so that OnShoot in subclasses can still read how full the
            // charge was.
            latestChargingRate = currentChargingRate;
            currentChargingRate = 0f;
            released = false;
            isUsing = false;
            return true;
        }
        else
        {
            return false;
        }

    }

    public override void StopUse()
    {
        // Release counts only if the weapon was in use, so letting go without having started
        // charging fires nothing.
        released = isUsing;
    }
}
