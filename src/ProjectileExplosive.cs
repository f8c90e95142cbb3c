/*
 * Acts as an explosion: on start it shakes the camera and deals one round of damage to tagged
 * units inside explosionRadius, then each update pushes tagged rigidbodies outward until
 * explosionDuration runs out. Its damage, attacker, critical flag and tags are the inherited
 * fields that other projectiles set after spawning it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileExplosive : ProjectileBasic {

	public float explosionRadius;
	public float explosionForce;
	public float explosionDuration;
	public float trumbleIntensity;
	public float trumbleDuration;
	public string[] forceTags;

	public override void OnStart()
	{
		base.OnStart ();

		Trumble ();
        ExplodeDamage();

    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        ExplodeForce();
    }

    void Trumble()
    {
        var cam = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>().cameraStick;
        // Shakes only when intensity and duration are both positive.
        if (trumbleIntensity > 0 && trumbleDuration > 0)
        {
            cam.GetComponent<CameraController>().Trumble(trumbleIntensity, trumbleDuration);
        }
    }

    void ExplodeDamage()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
        
        var damagedObjs = new System.Collections.Generic.List<UnitStatsManager>();

        foreach (var hit in colliders)
        {
            var stats = hit.gameObject.GetComponent<UnitStatsManager>();

            foreach (var tag in damageTags)
            {
                if (tag == hit.tag)
                {
                    // A unit with several colliders in the sphere is hurt once, since its stats
                    // component is recorded after the first hit.
                    if (stats && !damagedObjs.Contains(stats))
                    {
                        // On a critical hit each BuffBasic child of the explosion is copied onto
                        // the unit, credited to the same attacker.
                        if (isCritical)
                        {
                            var buffs = GetComponentsInChildren<BuffBasic>();
                            foreach (var b in buffs)
                            {
                                var buff = Instantiate(b);
                                buff.transform.SetParent(stats.transform);
                                buff.attacker = attacker;
                            }
                        }


                        // Damage is reported at the AITargetOffset point when the unit has one,
                        // otherwise at the collider's object position.
                        var offset = hit.gameObject.GetComponent<AITargetOffset>();
                        if (offset)
                        {
                            stats.Hurt(damage, attacker, offset.tagretPositionObj.transform.position, isCritical);
                        }
                        else
                        {
                            stats.Hurt(damage, attacker, hit.gameObject.transform.position, isCritical);
                        }

                        damagedObjs.Add(stats);
                    }

                    break;
                }
            }
        }
    }

    void ExplodeForce()
    {
        // explosionDuration is consumed in place, so force is applied only over that many seconds
        // after the explosion starts.
        explosionDuration -= Time.deltaTime;
        if (explosionDuration <= 0)
        {
            return;
        }

        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
        var damagedObjs = new System.Collections.Generic.List<GameObject>();
        foreach (var hit in colliders)
        {
            Rigidbody rb = hit.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                var rBs = hit.gameObject.GetComponentsInParent<Rigidbody>();
                if (rBs.Length > 0)
                {
                    rb = rBs[0];
                }
            }
            if (rb != null)
            {
                bool hasForceTag = false;
                foreach (var tag in forceTags)
                {
                    // The list is rebuilt every call, so each body is pushed at most once per
                    // frame even with several colliders.
                    if (tag == rb.tag && !damagedObjs.Contains(rb.gameObject))
                    {
                        hasForceTag = true;
                        break;
                    }
                }
                if (!hasForceTag)
                {
                    continue;
                }

                Vector3 dir = Vector3.Normalize(rb.gameObject.transform.position - gameObject.transform.position);
                float dist = explosionRadius - Vector3.Distance(transform.position, hit.gameObject.transform.position);
                if (dist > 0)
                {
                    // Force points away from the centre, tilted upward by adding a unit up vector;
                    // its size scales with closeness but never drops below half. With radius 10, a
                    // collider 2 away gets 0.8 of explosionForce and one 8 away gets 0.5 instead
                    // of 0.2.
                    rb.AddForce(Vector3.Normalize(dir + Vector3.up * 1.0f) * explosionForce * Mathf.Max((dist / explosionRadius), 0.5f));
                }
                
                damagedObjs.Add(rb.gameObject);
            }
        }
    }
}
