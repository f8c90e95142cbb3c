/*
 * A projectile that calls the inherited DirectToVelocity every update and, on hitting anything or
 * ending, spawns an explosion prefab and copies its damage, attacker, critical flag, tags, radius
 * and force onto it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileRocket : ProjectileBasic
{

    // Update is called once per frame
    public override void OnUpdate()
    {
        base.OnUpdate();

        DirectToVelocity();
    }

    public float explosionRadius;
    public float explosionForce;
    public GameObject explosionEffect;

    public override void OnHit(GameObject target)
    {
        base.OnHit(target);

        OnEnd();
    }

    public override void OnEnd()
    {
        base.OnEnd();

        Explode();
    }

    void Explode()
    {
        // The explosion is spawned with identity rotation rather than the rocket's own.
        GameObject ex = Instantiate(explosionEffect, transform.position, Quaternion.Euler(Vector3.zero));
        ProjectileExplosive pe = ex.GetComponent<ProjectileExplosive>();

        if (!pe)
        {
            return;
        }

        //critical
        if (isCritical)
        {
            // Critical buffs are copied under the explosion so ProjectileExplosive applies them to
            // the units it damages.
            var buffs = GetComponentsInChildren<BuffBasic>();
            foreach (var b in buffs)
            {
                var buff = Instantiate(b);
                buff.transform.SetParent(pe.transform);
            }
        }

        pe.damage = this.damage;
        pe.attacker = this.attacker;
        pe.isCritical = this.isCritical;
        pe.damageTags = this.damageTags;
        pe.explosionRadius = this.explosionRadius;
        pe.explosionForce = this.explosionForce;
    }
}
