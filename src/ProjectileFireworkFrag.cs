/*
 * After the rocket's own explosion in base.OnEnd, scatters fragCount extra copies of
 * explosionEffect with random orientations and launches each along its forward at explosionForce.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileFireworkFrag : ProjectileRocket {

	public int fragCount;
	public bool isFalling;

	public override void OnEnd()
	{
		base.OnEnd ();

		if(!explosionEffect)
		{
			return;
		}

		for(int i = 0; i < fragCount; i++)
		{
			var effect = Instantiate (explosionEffect, transform.position, transform.rotation);

			int rotX = 0;

			if(isFalling)
			{
				// Pitches of -135 to -45 degrees keep each fragment's forward within 45 degrees of
				// straight up.
				rotX = Random.Range(-135, -45);
			}
			else
			{
				rotX = Random.Range(0, 360);
			}

			effect.transform.rotation = Quaternion.Euler(new Vector3( rotX, Random.Range (0, 360), Random.Range (0, 360)));
			
			// Add velocity to the bullet
			Rigidbody rb = effect.GetComponent<Rigidbody> ();
			if (rb) {
				rb.velocity = effect.transform.forward * explosionForce;
			}
		}
	}
}
