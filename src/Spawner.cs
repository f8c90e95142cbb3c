/*
 * Spawns waves at its position: after roundInterval with nothing queued, it spawns objCounts[i]
 * copies of each spawnObjs[i] in order, one per spawnInterval; objCounts needs as many entries as
 * spawnObjs.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public float roundInterval;
	public float spawnInterval;
	public GameObject[] spawnObjs;
	public int[] objCounts;
	
	float spawnDelta;
	float roundDelta;
	int objCount;
	int objID;

	public void SetSpawnDetail(GameObject[] spawnObjs, int[] objCounts)
	{
		this.spawnObjs = spawnObjs;
		this.objCounts = objCounts;
		this.ResetSpawner ();
	}

	void ResetSpawner()
	{
		spawnDelta = spawnInterval;
		roundDelta = roundInterval;
		objCount = 0;
		objID = 0;
	}

	// Use this for initialization
	void Start()
	{
		ResetSpawner ();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (roundDelta > 0 && objCount == 0) {
			roundDelta -= Time.deltaTime;
		}
		// Clamping at zero makes the exact zero tests below reachable.
		if (roundDelta < 0) {
			roundDelta = 0;
		}
		if (roundDelta == 0) {
			objCount = objCounts[0];
			roundDelta = roundInterval;
		}

		if (spawnDelta > 0) {
			spawnDelta -= Time.deltaTime;
		}
		if (spawnDelta < 0) {
			spawnDelta = 0;
		}
		if (spawnDelta == 0 && objCount > 0) {
			objCount--;
			
			spawnDelta = spawnInterval;
			
			Instantiate (spawnObjs [objID], transform.position, transform.rotation);

			// With counts 3 and 2, three of the first object are spawned, then two of the second,
			// then the wave ends and the round timer resumes.
			if(objCount <= 0)
			{
				objID++;
				if(objID < spawnObjs.Length)
				{
					objCount = objCounts[objID];
				}
				else
				{
					objID = 0;
					objCount = 0;
				}
			}
		}
	}
}
