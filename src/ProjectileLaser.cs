/*
 * Fires an instant beam: on start one raycast sets its length, sparks are scattered around it, and
 * an explosion is spawned at the hit point if there was one. Each update then widens and narrows
 * the beam on a timer and calls OnEnd when the timer runs out.
 */
using UnityEngine;

public class ProjectileLaser : ProjectileBasic
{
	public float chargeUpTime;
	public float slimOutTime;
	public float maxRadius;
	public float maxLength;
	public GameObject spark;
	public float sparkCount;
	public float[] sparkRange;

	public float explosionRadius;
	public float explosionForce;
	public GameObject explosionEffect;

	public bool isFriendly;

    public static readonly Vector3 INVALID_VECTOR = Vector3.one * 2147483648f / 2; //(2^31/2, 2^31/2, 2^31/2)

    [HideInInspector]
	public Vector3 hitPos;
	float radius;
	float timer;

	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();

		// hitPos keeps this sentinel unless HitRay hits something, which Explode checks to skip
		// beams that hit nothing.
		hitPos = INVALID_VECTOR;
		radius = 0;
		timer = 0;
		
		HitRay ();
		Sparking ();
        Explode();
	}

	// Update is called once per frame
	public override void OnUpdate ()
	{
        base.OnUpdate();

		timer += Time.deltaTime;

		Boardness ();
	}

    void HitRay()
    {
        RaycastHit hit;
        LayerMask l = ~(0 << LayerMask.NameToLayer("Friendly Projectile"));
        // Friendly beams pass through the TPP Only layer, enemy beams through Enemy Layer; both
        // ignore the projectile layers and TransparentFX.
        if (isFriendly)
        {
            l = ~((1 << LayerMask.NameToLayer("TPP Only")) | (1 << LayerMask.NameToLayer("Friendly Projectile")) | (1 << LayerMask.NameToLayer("Enemy Projectile")) | (1 << LayerMask.NameToLayer("TransparentFX")));
        }
        else
        {
            l = ~((1 << LayerMask.NameToLayer("Enemy Layer")) | (1 << LayerMask.NameToLayer("Friendly Projectile")) | (1 << LayerMask.NameToLayer("Enemy Projectile")) | (1 << LayerMask.NameToLayer("TransparentFX")));
        }

        var len = maxLength;
        if (Physics.Raycast(transform.position, transform.forward, out hit, maxLength, l))
        {
            len = Vector3.Magnitude(hit.point - transform.position);
            hitPos = hit.point;
        }

        var q = transform.localScale;
        q.z = len;
        transform.localScale = q;
    }

	void Sparking()
	{
		if (!spark) {
			return;
		}
		
		for (int i = 0; i < sparkCount; i++) 
		{
			float rad = Random.Range (sparkRange [0], sparkRange [1]);
			// The circle is cut into sparkCount equal sectors with one spark at a random angle in
			// each, so 4 sparks use 0-90, 90-180 degrees and so on, in the local XY plane across
			// the beam.
			float ang = Random.Range (360.0f / sparkCount * i, 360.0f / sparkCount * (i + 1)) * Mathf.Deg2Rad;
			Vector3 pos = new Vector3 (Mathf.Cos (ang), Mathf.Sin (ang), 0.0f) * rad;

			GameObject s = Instantiate (spark, transform.position, transform.rotation, transform);
			s.transform.localPosition = pos;
			s.transform.localScale = Vector3.one;
		}
	}

	void Explode()
	{
		if (!explosionEffect || hitPos == INVALID_VECTOR)
		{
			return;
		}

		GameObject ex = Instantiate(explosionEffect, hitPos, transform.rotation);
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

	void Boardness()
	{
		// Radius rises linearly to maxRadius over chargeUpTime and falls back to zero over
		// slimOutTime. With 0.2 and 0.3 seconds and maxRadius 1, it is 0.5 at 0.1 s and again at
		// 0.35 s, and after 0.5 s OnEnd is called.
		if (chargeUpTime > timer) 
		{
			radius = timer / chargeUpTime * maxRadius; 
		} 
		else if (chargeUpTime + slimOutTime > timer) 
		{
			radius = (slimOutTime - (timer - chargeUpTime)) / slimOutTime * maxRadius;
		}
        else
        {
            OnEnd();
        }

		gameObject.transform.localScale = new Vector3 (radius, radius, gameObject.transform.localScale.z);
	}
}
