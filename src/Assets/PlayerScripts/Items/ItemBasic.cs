/*
 * Fires an item on a cooldown while it is in use: Use and StopUse toggle isUsing, and each
 * OnUpdate first counts shootDelta down and then tries a shot. A shot needs the cooldown at zero,
 * ShootConstraints to pass and the mana cost to be paid. It then reads the aim from the GunEntity
 * on currentEntity, calls OnShoot only if that aim is non-zero, and flashes the gun's fire light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBasic : Item
{
    public float shootPerS;
    public float shootSpeed;
    [HideInInspector] public float shootDelta;
    [HideInInspector] public bool isUsing;

    public float fireLightLength = 0.5f;

    //==========================================================================
    // Mono Function Group
    //==========================================================================

    // Use this for initialization
    public override void OnStart()
    {
        base.OnStart();
        shootDelta = 0.0f;
        isUsing = false;
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateDelta();
        TryShoot();
    }

    public virtual bool ShootConstraints()
    {
        return true;
    }

    public virtual void OnShoot()
    {

    }

    //==========================================================================
    // Inner Function Group
    //==========================================================================

    void UpdateDelta()
    {
        if (shootDelta > 0.0f)
        {
            // Clamping with Max makes shootDelta land on exactly 0, which the equality test in
            // TryShoot relies on.
            shootDelta = Mathf.Max(0.0f, shootDelta - Time.deltaTime);
        }
    }

    void TryShoot()
    {
        if (isUsing && shootDelta == 0.0f && ShootConstraints())
        {
            // Check if mana enough
            if (statsManager.CostMana(manaCost))
            {
                // Seconds until the next shot is allowed. For example, shootPerS 4 and
                // shootFrequency 2 give 0.125.
                shootDelta = 1.0f / shootPerS / statsManager.shootFrequency;
                StartCoroutine(Shoot());
            }
        }
    }

    IEnumerator Shoot()
    {
        // Get the shooting direct
        GunEntity gun = currentEntity.GetComponent<GunEntity>();

        // Set bullet speed and direct
        Vector3 bulletV = gun.GetDirect() * shootSpeed;

        // the direct is valid
        if (bulletV != Vector3.zero)
        {
            OnShoot();

            if (gun.fireLight)
            {
                gun.fireLight.gameObject.SetActive(true);
                // The light stays on for fireLightLength of one shot interval. For example,
                // shootPerS 4 and fireLightLength 0.5 give 0.125 seconds.
                yield return new WaitForSeconds(1.0f / shootPerS * fireLightLength);
                gun.fireLight.gameObject.SetActive(false);
            }
        }
    }

    // Override api
    public override void Use()
    {
        isUsing = true;
    }

    public override void StopUse()
    {
        isUsing = false;
    }
}
