/*
 * Marks a strike point: it stands upright, stretches to twice nukeHeight, and after waitTime drops
 * a nuke from nukeHeight above at nukeSpeed, then ends itself once that nuke has been destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ProjectileNukeTarget : ProjectileBasic {

	public GameObject nuke;
	public float nukeHeight;
	public float waitTime;
	public float nukeSpeed;

	GameObject nukeEntity;
	bool spawned;
	
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();

		transform.rotation = Quaternion.Euler(Vector3.zero);
		transform.localScale = new Vector3(1, nukeHeight * 2, 1);

		StartCoroutine (NukeWaitCoro());
	}

	IEnumerator NukeWaitCoro()
	{
		yield return new WaitForSeconds (waitTime);

		nukeEntity = Instantiate (nuke, transform.position + nukeHeight * Vector3.up, transform.rotation);
		nukeEntity.GetComponent<Rigidbody> ().velocity = Vector3.down * nukeSpeed;

		spawned = true;
	}
	
	// Update is called once per frame
	public override void OnUpdate ()
	{
		base.OnUpdate ();

		// spawned keeps this check from firing before the nuke exists, while nukeEntity is still
		// null.
		if (spawned && !nukeEntity) {
			OnEnd ();
		}
	}
}
