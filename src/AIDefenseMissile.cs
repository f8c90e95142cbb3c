/*
 * Launches a projectile straight upward with a random sideways error, then gives the current
 * targetPos to every ProjectileMissile in the spawned object so it can steer after launch. The
 * shoot cycle, targetPos, errorRadius and shootSpeed come from the ranged base class.
 */
using UnityEngine;
using UnityEngine.AI;

public class AIDefenseMissile : AITroopRange
{
    public override void OnShoot(){
        base.OnShoot();

        // The muzzle is aimed at world up, not at the target.
        Vector3 surfaceCenter = Vector3.up;
        //計算砲口方向
        shootObj.transform.rotation = Quaternion.LookRotation(surfaceCenter);

        Vector3 surfaceTargetPos = surfaceCenter + shootObj.transform.position;
        float angle = Random.Range(0, 360);
        // The error point lies on a circle of radius errorRadius around the point one unit above
        // the muzzle. For example, angle 90 gives a point errorRadius along the muzzle's up axis.
        // The integer Random.Range yields whole degrees from 0 to 359.
        Vector3 surfaceErrorPos = surfaceTargetPos + Mathf.Sin(angle * Mathf.Deg2Rad) * shootObj.transform.up * errorRadius + Mathf.Cos(angle * Mathf.Deg2Rad) * shootObj.transform.right * errorRadius; //誤差科

        Vector3 surfaceDirPos = Vector3.Normalize(surfaceErrorPos - shootObj.transform.position);

        Vector3 velocity = surfaceDirPos * shootSpeed;
        GameObject instance = Instantiate(projectile, shootObj.transform.position, Quaternion.LookRotation(surfaceDirPos));
        // Every child rigidbody gets the same launch velocity.
        Rigidbody [] rigidbodys = instance.GetComponentsInChildren<Rigidbody>();
        foreach (var rigidbody in rigidbodys){
            rigidbody.velocity = velocity;
        }

        ProjectileMissile [] projectileMissiles = instance.GetComponentsInChildren<ProjectileMissile>();
        foreach (var projectileMissile in projectileMissiles){
            projectileMissile.targetPos = targetPos;
        }
    }
}
