/*
 * A projectile that sticks to the first object it hits whose tag is in damageTags, and on ending
 * spawns an explosion prefab and hands it its damage, attacker, critical flag, tags, radius and
 * force.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileGranade : ProjectileBasic
{

    public float explosionRadius;
    public float explosionForce;
    public GameObject explosionEffect;

    public override void OnHit(GameObject target)
    {
        base.OnHit(target);

        foreach (var tag in damageTags)
        {
            if (target.CompareTag(tag))
            {
                // Freezing the body, disabling its collider and parenting it to the target makes
                // it ride along with the target until it ends.
                Rigidbody rg = GetComponent<Rigidbody>();
                rg.useGravity = false;
                rg.isKinematic = true;
                rg.velocity = Vector3.zero;
                GetComponent<Collider>().enabled = false;
                transform.SetParent(target.transform);
                break;
            }
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();

        Explode();
    }

    void Explode()
    {
        GameObject ex = Instantiate(explosionEffect, transform.position, transform.rotation);
        ProjectileExplosive pe = ex.GetComponent<ProjectileExplosive>();

        if (!pe)
        {
            return;
        }

        //critical
        if (isCritical)
        {
            var buffs = GetComponentsInChildren<BuffBasic>();
            foreach (var b in buffs)
            {
                var buff = Instantiate(b);
                // Buff copies go under the explosion, where ProjectileExplosive looks for them
                // with GetComponentsInChildren on a critical hit.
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
