/*
 * Makes a charging gun that shows its charge as the scale of ball obj1[0]. After the base shot, it
 * scales the bullet and its damage by the charge captured in latestChargingRate.
 */
using UnityEngine;

public class ItemRailgun : ItemCharging
{
    public override void OnUpdate()
    {
        base.OnUpdate();
        ChargingBall();        
    }

    void ChargingBall()
    {
        if (currentEntity)
        {
            var gunEntity = currentEntity.GetComponent<GunEntity>();
            GameObject ball = gunEntity.obj1[0];
            ball.transform.localScale = Vector3.one * currentChargingRate;
        }
    }

    public override void OnShoot()
    {
        base.OnShoot();
        if (!latestBullet)
        {
            return;
        }
        latestBullet.transform.localScale = Vector3.one * latestChargingRate;
        ProjectileBasic projectileBasic = latestBullet.GetComponent<ProjectileBasic>();
        if (projectileBasic)
        {
            // Applied after base.OnShoot has set damage, including any criticalDamage swap. Only
            // the root ProjectileBasic is changed. For example, 100 damage at 0.456 charge becomes
            // (int)45.6 = 45.
            projectileBasic.damage = (int)(latestChargingRate * projectileBasic.damage);
        }
        
    }
}
