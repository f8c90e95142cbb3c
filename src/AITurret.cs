/*
 * Turns a turret object toward targetPos each frame, at most rotateSpeed degrees per second, and
 * only around the axes that axis keeps. The troop scripts write targetPos, and isLocal chooses
 * whether world or local rotation is driven.
 */
using UnityEngine;

public class AITurret : MonoBehaviour
{
    public GameObject turret;
    public Vector3 targetPos;
    public Vector3 axis; //只轉動該軸乘1
    public float rotateSpeed;
    public bool isLocal;

    // Update is called once per frame
    void Update()
    {
        Vector3 surfaceCenter = targetPos - turret.transform.position;
        surfaceCenter = surfaceCenter.normalized;
        // Each axis component acts as a mask. For example, axis (1,0,1) drops the vertical part,
        // so the turret only yaws.
        surfaceCenter = new Vector3 (surfaceCenter.x * axis.x, surfaceCenter.y * axis.y, surfaceCenter.z * axis.z);
        // If the masked direction is zero, the current rotation is kept. This happens when the
        // target is directly above or below with axis (1,0,1), or when the target is at the
        // turret.
        if (surfaceCenter == Vector3.zero) return ;

        Quaternion q = Quaternion.LookRotation(surfaceCenter);
        if (!isLocal) {
            turret.transform.rotation = Quaternion.RotateTowards(turret.transform.rotation, q, rotateSpeed * Time.deltaTime);
        } else {
            turret.transform.localRotation = Quaternion.RotateTowards(turret.transform.localRotation, q, rotateSpeed * Time.deltaTime);
        }
    }
}
