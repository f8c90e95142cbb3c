/*
 * Base projectile whose virtual hooks are driven by Start and FixedUpdate. OnUpdate counts
 * lifeTime down and, unless immortal, ends the projectile once it runs out. OnEnd hides the
 * renderers except trails and particles, disables colliders, freezes the Rigidbody, tags the
 * object "Dead" and destroys it after deathDelayTime. This lets trails and particles play out
 * before removal. Physical collisions always reach OnHit; trigger contacts reach it only when the
 * other tag is listed in collisionTags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBasic : MonoBehaviour
{
    //args
    public float lifeTime;

    public float deathDelayTime = 2;//死亡效果时间（等待删除的时间）

    public string[] collisionTags;

    public string[] damageTags;

    public int damage;
    public bool immortal;

    [HideInInspector]
    public bool isCritical;

    public GameObject attacker;

    //state
    [HideInInspector]
    public UnitStatsManager.BuffType buffType;

    public virtual void OnStart() { }
    public virtual void OnUpdate() { CheckLifeTime(); }

    public virtual void OnHit(GameObject target) { }

    public virtual void OnEnd() { StartCoroutine(DeathDelayCoro()); }


    IEnumerator DeathDelayCoro()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (var item in renderers)
        {
            // Exact type checks, so trail and particle renderers stay visible during the death
            // delay.
            if(item.GetType()!= typeof(TrailRenderer)&&item.GetType() != typeof(ParticleSystemRenderer))
                item.enabled = false;
        }

        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (var item in colliders)
        {
            item.enabled = false;
        }
        var rb = GetComponent<Rigidbody>();

        if (rb)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        // CheckLifeTime tests this tag, so expiry cannot start a second death once the object is
        // dead.
        tag = "Dead";

        yield return new WaitForSeconds(deathDelayTime);

        Destroy(gameObject);

    }



    public void DirectToVelocity()
    {
        Rigidbody temp = gameObject.GetComponent<Rigidbody>();

        if (temp != null)
        {
            // Faces along the velocity. It is skipped at zero speed because LookRotation needs a
            // non-zero direction.
            if(temp.velocity.magnitude!=0)transform.rotation = Quaternion.LookRotation(temp.velocity, transform.up);
        }
    }


    void CheckLifeTime()
    {
        if (immortal)
        {
            return;
        }

        // Counted in FixedUpdate, where Time.deltaTime is the fixed step.
        lifeTime -= Time.deltaTime;

        if (lifeTime <= 0 && !CompareTag("Dead"))
        {
            tag = "Dead";
            OnEnd();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        OnHit(collision.gameObject);
    }


    private void OnTriggerEnter(Collider other)
    {
        foreach (var tag in collisionTags)
        {
            if (tag == other.tag)
            {
                OnHit(other.gameObject);
                return;
            }
        }
    }



    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        OnUpdate();
    }
}
