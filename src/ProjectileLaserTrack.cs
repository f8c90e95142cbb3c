/*
 * Keeps a beam aimed along its forward: every update it raycasts, stretches its z scale to the hit
 * or maxLength, moves hitEffect to the end point and picks a random width so it flickers.
 * HitDamage hurts the last object the ray hit if that object has HpManager and a tag in
 * damageTags.
 */
using UnityEngine;

public class ProjectileLaserTrack : ProjectileBasic {
	public Vector2 radiusRange;
	public float maxLength;
	public GameObject hitEffect;
    public bool isFriendly;
	
	[HideInInspector]
	public Vector3 targetPos;

	Vector3 hitPos;
	GameObject hitObj;
	
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();

		targetPos = transform.forward + transform.position;
		hitPos = transform.forward * maxLength + transform.position;
		hitObj = null;
	}
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		base.OnUpdate ();

		HitRay ();
		Boardness ();
	}

	void HitRay()
	{
		RaycastHit hit;
        LayerMask l = ~(0 << LayerMask.NameToLayer("Friendly Projectile"));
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
			hitObj = hit.collider.gameObject;
		}
		else
		{
			hitObj = null;
			hitPos = transform.position + transform.forward * maxLength;
		}
		
		var q = transform.localScale;
		// Dividing local by world z scale turns the world distance into local units when a parent
		// is scaled: under a parent scaled 2, a 10 unit hit sets local z to 5.
		var modifyRate = transform.localScale.z / transform.lossyScale.z;
		q.z = len * modifyRate;
		transform.localScale = q;

		hitEffect.transform.position = hitPos;
	}
	
	void Boardness()
	{
		float rad = Random.Range (radiusRange.x, radiusRange.y);
		gameObject.transform.localScale = new Vector3 (rad, rad, gameObject.transform.localScale.z);
	}

	public void HitDamage()
	{
		// No damage is dealt when the latest ray hit nothing.
		if (!hitObj)
		{
			return;
		}

        HpManager stats = hitObj.gameObject.GetComponent<HpManager>();
        if (stats)
        {
            foreach (var tag in damageTags)
            {
                if (tag == hitObj.tag)
                {
                    stats.Hurt(damage, hitPos);
                    break;
                }
            }
        }
	}
}
