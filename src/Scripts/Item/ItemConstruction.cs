/*
 * Fires a construction ray from the muzzle, facing the gun's direction, and passes it the
 * construction prefab through ProjectileConstructionRay.building. No velocity is set here, so any
 * movement comes from the ray prefab itself.
 */
using UnityEngine;

public class ItemConstruction : ItemBasic
{
    public GameObject construction;
    public GameObject constructionRay;

    public override void OnShoot()
    {
        GunEntity gunEntity = currentEntity.GetComponent<GunEntity>();
        Vector3 shootVector = gunEntity.GetDirect() * shootSpeed;
        GameObject shootPos = gunEntity.shootObj;
        GameObject cameraStock = GameObject.FindWithTag("CameraStick");//攝影機角度的物件
        GameObject projectileObj = Instantiate(constructionRay, shootPos.transform.position, Quaternion.LookRotation(shootVector));//clone一個素質
        projectileObj.GetComponent<ProjectileConstructionRay>().building = construction;
    }
}
