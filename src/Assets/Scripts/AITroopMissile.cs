/*
 * A ranged troop that launches a homing missile. The launch direction is tilted halfway between
 * the target direction and straight up, plus a random error of up to errorRadius. The projectile
 * gets the troop's damage and targetObj so ProjectileMissile can follow it.
 */
using UnityEngine;
using UnityEngine.AI;

public class AITroopMissile : AITroopRange
{
    public override void OnShoot(){
        base.OnShoot();

        Vector3 surfaceCenter = Vector3.Normalize(targetPos - shootObj.transform.position);
        //計算砲口方向
        shootObj.transform.rotation = Quaternion.LookRotation(surfaceCenter);

        // Normalising up plus the unit target direction gives the direction halfway between them.
        // For example, a level target along +z gives about (0, 0.707, 0.707), which is 45 degrees
        // upward.
        Vector3 surfaceTargetPos = Vector3.Normalize(Vector3.up + surfaceCenter) + shootObj.transform.position;
        float angle = Random.Range(0, 360);
        Vector3 surfaceOffset = Mathf.Sin(angle * Mathf.Deg2Rad) * shootObj.transform.up * errorRadius + Mathf.Cos(angle * Mathf.Deg2Rad) * shootObj.transform.right * errorRadius; //誤差科
        // The random 0 to 1 factor spreads the error from the exact line out to the full
        // errorRadius.
        Vector3 surfaceErrorPos = surfaceTargetPos + surfaceOffset * Random.Range(0f, 1f); //乘0~1上升到最大值

        Vector3 surfaceDirPos = Vector3.Normalize(surfaceErrorPos - shootObj.transform.position);

        Vector3 velocity = surfaceDirPos * shootSpeed;
        GameObject instance = Instantiate(projectile, shootObj.transform.position, Quaternion.LookRotation(surfaceDirPos));
        Rigidbody [] rigidbodys = instance.GetComponentsInChildren<Rigidbody>();
        foreach (var rigidbody in rigidbodys){
            rigidbody.velocity = velocity;
        }

        ProjectileBasic [] projectileBasicss = instance.GetComponentsInChildren<ProjectileBasic>();
        foreach (var projectileBasics in projectileBasicss){
            projectileBasics.damage = damage;
        }

        ProjectileMissile [] projectileMissiles = instance.GetComponentsInChildren<ProjectileMissile>();
        foreach (var projectileMissile in projectileMissiles){
            // The missile is given the target object rather than a fixed position.
            projectileMissile.targetObj = targetObj;
        }
    }
}
