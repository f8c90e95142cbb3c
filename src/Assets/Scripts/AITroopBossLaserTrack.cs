/*
 * Adds a homing projectile to the laser-track attack. After the base OnShoot applies the laser
 * damage, it spawns a projectile toward targetPos with a random error and gives targetPos to every
 * ProjectileMissile on it.
 */
using UnityEngine;

public class AITroopBossLaserTrack : AITroopLaserTrack
{
    public override void OnShoot(){
        base.OnShoot();

        Debug.Log(111);
        Vector3 surfaceCenter = Vector3.Normalize(targetPos - shootObj.transform.position);
        //計算砲口方向
        shootObj.transform.rotation = Quaternion.LookRotation(surfaceCenter);

        Vector3 surfaceTargetPos = surfaceCenter + shootObj.transform.position;
        float angle = Random.Range(0, 360); //上面隨機弧度
        Vector3 surfaceOffset = Mathf.Sin(angle * Mathf.Deg2Rad) * shootObj.transform.up * errorRadius + Mathf.Cos(angle * Mathf.Deg2Rad) * shootObj.transform.right * errorRadius;
        // Scaling the circle offset by a random 0 to 1 places the error anywhere from the exact
        // aim line out to errorRadius, not only on the circle's edge.
        Vector3 surfaceErrorPos = surfaceTargetPos + surfaceOffset * Random.Range(0f, 1f); //誤差科

        Vector3 surfaceDirPos = Vector3.Normalize(surfaceErrorPos - shootObj.transform.position);

        Vector3 velocity = surfaceDirPos * shootSpeed;
        // All child rigidbodies share the velocity along the error-adjusted direction.
        GameObject instance = Instantiate(projectile, shootObj.transform.position, Quaternion.LookRotation(surfaceDirPos));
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
