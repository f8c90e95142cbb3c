/*
 * Spins the object each frame about the normalized axis at rotateSpeed degrees per second, in its
 * own space or world space per isLocal.
 */
using UnityEngine;

public class RotateAxis : MonoBehaviour
{
	public Vector3 axis;
	public float rotateSpeed;
	public bool isLocal;

	// Update is called once per frame
	void Update()
	{
		if(isLocal)
		{
			LocalRotate();
		}
		else
		{
			WorldRotate();
		}
	}

	void LocalRotate()
	{
		transform.Rotate(axis.normalized * rotateSpeed * Time.deltaTime, Space.Self);
	}

	void WorldRotate()
	{
		transform.Rotate(axis.normalized * rotateSpeed * Time.deltaTime, Space.World);
	}
}
