/*
 * Makes a standalone launcher derived from Item with its own cooldown. Update counts shootDelta
 * down to zero, and Use fires only at zero. Each shot launches one projectile along the gun
 * direction, using the main camera's rotation, and restarts the cooldown.
 */
using UnityEngine;

public class ItemRPG : Item
{
    public GameObject projectile; //發出去的子彈
    public float shootSpeed;//子彈的速度
    public float shootPerS;

    float shootDelta;//判定目前劑量時間

    private void Start()
    {
        shootDelta = 0;
    }

    private void Update()
    {
        // Snaps to exactly 0 when less than one frame remains, so the exact != 0 test in Use can
        // pass.
        if (shootDelta > Time.deltaTime)
        {
            shootDelta -= Time.deltaTime;
        }
        else
        {
            shootDelta = 0;
        }
    }

    public override void Use()
    {
        if (shootDelta != 0)
        {
            return;
        }

        GunEntity gunEntity = currentEntity.GetComponent<GunEntity>();
        Vector3 shootVector = gunEntity.GetDirect() * shootSpeed;
        if (shootVector == Vector3.zero)
        {
            return;
        }

        GameObject shootPos = gunEntity.shootObj;
        // The projectile faces the camera's rotation, not the gun direction, and its root object
        // must carry the Rigidbody.
        GameObject projectileObj = Instantiate(projectile, shootPos.transform.position, Camera.main.transform.rotation);
        projectileObj.GetComponent<Rigidbody>().velocity = shootVector;
        // For example, shootPerS 2 gives 0.5 s between shots. A shootPerS of 0 gives an infinite
        // delay.
        shootDelta = 1 / shootPerS;
    }
}
