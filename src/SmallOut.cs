/*
 * Waits out lifeTime, a random value from lifeTimeRange unless already set, then shrinks the
 * object to nothing over scaleTime in fixed steps and destroys it.
 */
using UnityEngine;

public class SmallOut : MonoBehaviour {

	public Vector2 lifeTimeRange;
	public float scaleTime;
	[HideInInspector]
	public float lifeTime;

	Vector3 orgScale;
	Vector3 deltaScale;

	// Use this for initialization
	void Start ()
	{
		orgScale = transform.localScale;
		// Per-step shrink: scale 1, scaleTime 0.5 and a 0.02 s fixed step give 0.04 per step, so
		// 25 steps.
		deltaScale = orgScale / scaleTime * Time.fixedDeltaTime;

		if (lifeTime == 0)
		{
			lifeTime = Random.Range(lifeTimeRange.x, lifeTimeRange.y);
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0) {
			if(scaleTime >= Time.deltaTime)
			{
				scaleTime -= Time.deltaTime;
				transform.localScale -= deltaScale;
				var checkedScales = new float[]{transform.localScale.x, transform.localScale.y, transform.localScale.z};
				foreach(var c in checkedScales)
				{
					if(c <= 0)
					{
						Destroy(gameObject);
						return;
					}
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
