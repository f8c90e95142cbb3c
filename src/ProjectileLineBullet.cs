/*
 * While not tagged Dead, spawns lineObj copies spawnPerS times a second, each sent along the
 * bullet's right axis at its speed times spawnSpeedRate.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileLineBullet : ProjectileBullet {

	public GameObject lineObj;
	public float spawnPerS;
	public float spawnSpeedRate;

	float timeLeft;
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		base.OnUpdate ();

		if (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
		}
		else if (!gameObject.CompareTag("Dead"))
		{
			// spawnPerS 20 gives one copy every 0.05 seconds; the first comes on the first update,
			// since timeLeft starts at zero.
			timeLeft = 1.0f / spawnPerS;
			
			GameObject line = Instantiate(lineObj, gameObject.transform.position, gameObject.transform.rotation);
			Rigidbody rb = GetComponent<Rigidbody>();
			Rigidbody rbLine = line.GetComponent<Rigidbody>();
			if (rb && rbLine)
			{
				rbLine.velocity = rb.velocity.magnitude * spawnSpeedRate * transform.right;
			}
		}
	}
}
