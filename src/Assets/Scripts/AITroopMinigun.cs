/*
 * A shooting troop that spins its pipe around the pipe's local forward axis at rotSpeed degrees
 * per second on every AI step. rotSpeed starts at zero, so the pipe stays still until it is given
 * a value.
 */
using UnityEngine;
public class AITroopMinigun : AITroopShoot
{
    public GameObject pipe;
    [HideInInspector] public float rotSpeed;    //管子的轉速

    public override void OnUpdate(){
        base.OnUpdate();
        RotatePipe();
    }
    void RotatePipe(){
        if (!!pipe){
            pipe.transform.Rotate(Vector3.forward * rotSpeed * Time.deltaTime, Space.Self);
        }
    }
}
