/*
 * Bullet that faces its velocity each physics step, damages units whose tag is in damageTags, and
 * spawns explosionEffect when it ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBullet : ProjectileBasic
{
    public GameObject explosionEffect;

    /// <summary>
    /// Units already damaged by this bullet, so several colliders on one unit do not deal damage
    /// more than once.
    /// </summary>
    private List<UnitStatsManager> hitList=new List<UnitStatsManager>();

    public override void OnUpdate()
    {
       
        base.OnUpdate();
        DirectToVelocity();
    }

    public override void OnHit(GameObject target)
    {
        base.OnHit(target);

        HitDamage(target);

        
    }

    public override void OnEnd()
    {
        base.OnEnd();

        if (explosionEffect)
        {
            Instantiate(explosionEffect, transform.position, transform.rotation);
        }
    }

    private void HitDamage(GameObject target)
    {
        // Searches the target and its parents, so hitting a child collider damages the owning
        // unit.
        var targetStatsManager = target.GetComponentInParent<UnitStatsManager>();

        if(targetStatsManager && !hitList.Contains(targetStatsManager))
        {
           
		    foreach (var tag in damageTags)
		    {
                if (tag == target.tag)
                {
                    hitList.Add(targetStatsManager);
                    targetStatsManager.Hurt(damage, attacker, transform.position,isCritical);

                    if(isCritical)
                    {
                        // On a critical hit, every BuffBasic under the bullet is cloned onto the
                        // target, with attacker set.
                        var statusEffect= GetComponentsInChildren<BuffBasic>();
                        foreach (var item in statusEffect)
                        {
                            var tempStatus = Instantiate(item);
                            tempStatus.transform.SetParent(target.transform);
                            tempStatus.attacker = attacker;
                        }
                    }

                    break;
                }
            }
        }

        // Any hit ends the bullet, including one that dealt no damage.
        OnEnd();
    }




}
