/*
 * A ranged troop whose damage comes from a laser. Each shot calls HitDamage on the laser's
 * ProjectileLaserTrack instead of spawning a projectile. The turret turns turretSpeedMultiplier
 * times faster while isShooting. Each step the laser keeps the turret's heading but pitches to the
 * elevation of targetPos.
 */
using UnityEngine;
public class AITroopLaserTrack : AITroopRange
{
    public GameObject laserObj;
    public float turretSpeedMultiplier;
    ProjectileLaserTrack projectileLaserTrack;
    float turretSpeedOld, turretSpeedNew;

    public override void OnStart(){
        base.OnStart();
        projectileLaserTrack = laserObj.GetComponent<ProjectileLaserTrack>();
        turretSpeedOld = aITurret.rotateSpeed;
        // Both speeds are read once at start, and one of them is written back to the turret every
        // step.
        turretSpeedNew = aITurret.rotateSpeed * turretSpeedMultiplier;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        TurretSpeedMultiply();
        LaserFollowAngle();
    }
    public override void OnShoot(){
        base.OnShoot();
        projectileLaserTrack.HitDamage();
    }
    void TurretSpeedMultiply(){
        if (isShooting){
            aITurret.rotateSpeed = turretSpeedNew;
        }
        else{
            aITurret.rotateSpeed = turretSpeedOld;
        }
    }
    void LaserFollowAngle(){
        // Range sets targetPos to this unit's own position when there is no target, so no pitch is
        // computed.
        if (targetPos == transform.position) return;
        Vector3 dirPos = Vector3.Normalize(targetPos - laserObj.transform.position);
        shootObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        Vector3 shootObjForward = shootObj.transform.forward;
        // This is rise over horizontal run, with a 0.01 floor against division by zero. That ratio
        // is applied to the forward's horizontal length so the laser gets the target's elevation
        // angle.
        float tanNum = dirPos.y / ( Mathf.Max(new Vector2(dirPos.x, dirPos.z).magnitude,0.01f));
        float fw_y = new Vector2(shootObjForward.x, shootObjForward.z).magnitude * tanNum;
        Vector3 newFwPos = new Vector3(shootObjForward.x, fw_y, shootObjForward.z);
        laserObj.transform.rotation = Quaternion.LookRotation(newFwPos);
    }
}
