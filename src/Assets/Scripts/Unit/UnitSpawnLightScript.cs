/*
 * Plays a shrinking spawn beam. It starts radius*2 wide and laserHeight tall, then narrows in x
 * and z by narrowSpeed*2 per second in fixed steps until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitSpawnLightScript : MonoBehaviour
{
    public float radius;
    public float narrowSpeed;
    public float laserHeight;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SpawnCoro());
    }

    private IEnumerator SpawnCoro()
    {
        Vector3 newScale = new Vector3(radius * 2, laserHeight, radius * 2);
        transform.localScale = newScale;
        // The loop ends once another step could overshoot zero, and the leftover width is then set
        // to 0.
        while (newScale.x > narrowSpeed * 2 * Time.fixedDeltaTime)
        {
            newScale -= new Vector3(1, 0, 1) * narrowSpeed * 2 * Time.fixedDeltaTime;
            transform.localScale = newScale;
            yield return new WaitForFixedUpdate();
        }
        newScale = new Vector3(0, laserHeight, 0);
        transform.localScale = newScale;
        Destroy(gameObject);
    }
}
