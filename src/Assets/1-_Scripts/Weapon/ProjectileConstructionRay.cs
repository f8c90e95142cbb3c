/*
 * Laser projectile that, when ProjectileLaser reports a valid hit position, waits until building
 * is set and then spawns it there with no rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileConstructionRay : ProjectileLaser
{
    [HideInInspector]
    public GameObject building;//用来落下的建筑物体

    public override void OnStart()//仅执行一次起始函数
    {
        base.OnStart();

        Build();

    }

    void Build()
    {

        if (hitPos != INVALID_VECTOR)
        {
            StartCoroutine(TryBuildCoro());
        }

    }

    IEnumerator TryBuildCoro()
    {
        // Polls every physics step, since building may still be null when OnStart runs.
        while (!building)
        {
            yield return new WaitForFixedUpdate();
        }
        Instantiate(building, hitPos, Quaternion.Euler(Vector3.zero));
    }

}
