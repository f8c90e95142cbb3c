/*
 * A guided projectile whose steering is skipped while sleepTime counts down, then follows navType
 * each update; on hit or end it spawns an explosion prefab that receives its damage, attacker,
 * critical flag, tags, radius and force. Hover mode turns toward targetPos at constant speed,
 * while Strike mode follows targetObj when present and steers only sideways to its facing.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody))]
public class ProjectileMissile : ProjectileBasic
{
    // Use this for initialization
    public override void OnStart()
    {
		base.OnStart ();

        rb = GetComponent<Rigidbody>();

        isSleep = true;
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
		base.OnUpdate ();

        DirectToVelocity();

        NavSleep();

        Navigate();
    }

    public float explosionRadius;
    public float explosionForce;
    public float sleepTime;
    public float accelerationRate;

    public Vector3 targetPos;

    public GameObject targetObj;
    
    public MissleNavTypes navType;
    public GameObject explosionEffect;

    Rigidbody rb;
    bool isSleep;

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

    void NavSleep()
    {
        // sleepTime itself is used up, so the delay runs once per missile.
        if (sleepTime > 0) { sleepTime -= Time.deltaTime; } else { isSleep = false; }
    }

    void Navigate()
    {
        if (isSleep)
        {
            return;
        }

        switch (navType)
        {
            case MissleNavTypes.Hover:
                NavigateHover();
                break;

            case MissleNavTypes.Strike:
                NavigateStrike();
                break;
        }
    }

    void NavigateHover()
    {
        var v = rb.velocity;
        float speed = v.magnitude;

        var dir = targetPos - transform.position;

        if (dir.magnitude > 0)
        {
            dir = dir.normalized;
        }
        else
        {
            dir = v.normalized;
        }

        // Each step adds a pull toward the target, then restores the old speed: speed 10,
        // accelerationRate 2 and a 0.02 s step add 0.4 units toward the target before rescaling to
        // 10.
        v += dir * speed * accelerationRate * Time.deltaTime;
        v = v.normalized * speed;

        rb.velocity = v;
    }

    void NavigateStrike()
    {
        var v = rb.velocity;
        float speed = v.magnitude;

        if (targetObj)
        {
            // Without targetObj the last known targetPos is kept.
            targetPos = targetObj.transform.position;
        }

        var dir = targetPos - transform.position;

        if (dir.magnitude > 0)
        {
            dir = dir.normalized;
        }
        else
        {
            dir = v.normalized;
        }

        var xDot = Vector3.Dot(dir, transform.right);
        var yDot = Vector3.Dot(dir, transform.up);
        // Only the part of the direction across the missile's facing is used, so it turns without
        // being pushed forward; a target straight ahead gives a zero vector and no change.
        var dirPlane = Vector3.Normalize(xDot * transform.right + yDot * transform.up);

        v += dirPlane * speed * accelerationRate * Time.deltaTime;

        // Speed may drop during a turn but never rises above its value at the start of this step.
        if (v.magnitude > speed) {
            v = v.normalized * speed;
        }
        
        rb.velocity = v;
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
