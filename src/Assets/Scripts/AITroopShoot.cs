/*
 * The standard ranged shot. It uses lockedTargetPos when the aim is locked, turns the muzzle to
 * the target and adds a random error of up to errorRadius. It then spawns the projectile with that
 * velocity on all child rigidbodies and sets the troop's damage on each ProjectileBasic.
 */
using UnityEngine;
public class AITroopShoot : AITroopRange
{
    public override void OnShoot(){
        base.OnShoot();
        
        if (isLockedTarget){
            // targetPos itself is overwritten, so it keeps the locked point until Aim next changes
            // it.
            targetPos = lockedTargetPos;
        }

        Vector3 surfaceCenter = Vector3.Normalize(targetPos - shootObj.transform.position);
        //計算砲口方向
        shootObj.transform.rotation = Quaternion.LookRotation(surfaceCenter);

        Vector3 surfaceTargetPos = surfaceCenter + shootObj.transform.position;
        float angle = Random.Range(0, 360);

        // The error point is one unit ahead, so a radius r tilts the shot by about atan(r). For
        // example, errorRadius 0.1 allows up to about 5.7 degrees. The radius is drawn uniformly,
        // which makes shots bunch toward the centre.
        float range = Random.Range(0, errorRadius);
        Vector3 surfaceErrorPos = surfaceTargetPos + Mathf.Sin(angle * Mathf.Deg2Rad) * shootObj.transform.up * range + Mathf.Cos(angle * Mathf.Deg2Rad) * shootObj.transform.right * range; //誤差科

        Vector3 surfaceDirPos = Vector3.Normalize(surfaceErrorPos - shootObj.transform.position);

        Vector3 velocity = surfaceDirPos * shootSpeed;
        GameObject instance = Instantiate(projectile, shootObj.transform.position, Quaternion.LookRotation(surfaceDirPos));

        Rigidbody [] rigidbodys = instance.GetComponentsInChildren<Rigidbody>();
        foreach (var rigidbody in rigidbodys){
            rigidbody.velocity = velocity;
        }
        ProjectileBasic [] projectileBasics = instance.GetComponentsInChildren<ProjectileBasic>();
        foreach (var projectileBasic in projectileBasics){
            projectileBasic.damage = damage;
        }
    }
}
