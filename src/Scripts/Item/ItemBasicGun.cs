/*
 * Runs the basic gun behaviour. OnUpdate raycasts from the muzzle along the gun's direction and
 * moves the aim cursor to the hit point. OnShoot runs once per shot. It spawns one projectile with
 * a random spread and gives every child Rigidbody its velocity. It then rolls one critical hit,
 * sets damage, attacker and crit data on each child ProjectileBasic, kicks the camera stick upward
 * and snaps the gun entity back to forcedPos. The spawned projectile is kept in latestBullet so
 * that subclasses can change it after calling base.OnShoot.
 */
using UnityEngine;

public class ItemBasicGun : ItemBasic
{
    public GameObject projectile; //發出去的子彈
    public bool addVelocity; //判定是否要讓子彈受槍口移動影響
    public int damage;//傷害
    public int criticalDamage;//爆擊值
    public float criticalChanceBasic;//武器本身爆擊值
    public UnitStatsManager.BuffType buffType;//爆擊的時候給buff
    public float forceBack;
    public Vector3 forcedPos;
    public float errorRadius;

    [HideInInspector]
    public GameObject  latestBullet;//紀錄最近的子彈

    public override void OnUpdate()
    {
        base.OnUpdate();

        // With no entity, or an inactive one, the cursor is left exactly as it was.
        if (!currentEntity || !currentEntity.activeSelf)
        {
            return;
        }
        GunEntity gunEntity = currentEntity.GetComponent<GunEntity>();
        Vector3 dir = gunEntity.GetDirect();//槍的方向
        GameObject cursor = controllerScript.cursorPhysical;
        // A zero direction means the gun has nothing to aim at, so the cursor is hidden rather
        // than raycast.
        if (dir == Vector3.zero)
        {
            cursor.SetActive(false);
            return;
        }
        cursor.SetActive(true);

        // The bitwise NOT turns the four named layers into a mask of every other layer, so the aim
        // ray passes through projectiles and third-person-only objects.
        LayerMask all = ~(1 << LayerMask.NameToLayer("TPP Only") | //排除特定圖層
            1 << LayerMask.NameToLayer("Friendly Projectile") |
            1 << LayerMask.NameToLayer("Enemy Projectile") |
            1 << LayerMask.NameToLayer("TransparentFX"));//定義要射的層

        RaycastHit hit;
        WorldUI worldUI = cursor.GetComponent<WorldUI>();
        // The ray reaches at most 400 units. On a miss, WorldUI stops tracking and the cursor is
        // parked on its anchor.
        if (Physics.Raycast(gunEntity.shootObj.transform.position, dir, out hit, 400, all))
        {
            worldUI.enabled = true;
            worldUI.worldPos = hit.point;
        }
        else
        {
            worldUI.enabled = false;
            cursor.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
    }

    public override void OnShoot()
    {
        latestBullet = null;
        GunEntity gunEntity = currentEntity.GetComponent<GunEntity>();
        Vector3 direct = gunEntity.GetDirect();//槍的方向
        if (direct == Vector3.zero)
        {
            return;
        }

        GameObject shootPos = gunEntity.shootObj;

        GameObject cameraStock = GameObject.FindWithTag("CameraStick");//攝影機角度的物件

        // The muzzle is turned to face the aim first, so its up and right axes, used for spread
        // below, lie perpendicular to the shot.
        shootPos.transform.rotation = Quaternion.LookRotation(direct);

        // Despite its name, this is a point one unit ahead of the muzzle, not a direction.
        Vector3 direction = direct + shootPos.transform.position;

        // With int arguments Random.Range returns a whole angle from 0 to 359.
        float noise = Random.Range(0, 360);//一個360度
        float noiseRadius = Random.Range(0f,errorRadius);//半徑
        // Offsets the aim point on a circle of radius noiseRadius around the line of fire. For
        // example, errorRadius 0.1 one unit ahead gives up to about 5.7 degrees of spread, and
        // errorRadius 0 gives none.
        Vector3 forwardPoint = direction + Mathf.Sin(noise * Mathf.Deg2Rad) * shootPos.transform.up * noiseRadius + Mathf.Cos(noise * Mathf.Deg2Rad) * shootPos.transform.right * noiseRadius; // 往前的子彈飛行距離的結果

        Vector3 forcedDirection = Vector3.Normalize(forwardPoint - shootPos.transform.position);//完成的方向
        Vector3 shootVector = forcedDirection * shootSpeed;
        GameObject projectileObj = Instantiate(projectile, shootPos.transform.position, Quaternion.LookRotation(shootVector));//clone一個素質
        latestBullet = projectileObj;
        // Every Rigidbody in the projectile hierarchy gets the same velocity, so multi-part
        // projectiles move as one.
        var projRigidDown = projectileObj.GetComponentsInChildren<Rigidbody>();//技能加速度的抓出來

        foreach (var item in projRigidDown)
        {
            if (addVelocity)
            {
                // Adds the owner's CharacterController velocity, so shots fired while running
                // carry the runner's speed.
                item.velocity = shootVector + owner.gameObject.GetComponentInParent<CharacterController>().velocity;//給角色移動加速度
            }
            else
            {
                item.velocity = shootVector;//不給角色的移動加速度
            }
        }

        ProjectileBasic[] projDamage = projectileObj.GetComponentsInChildren<ProjectileBasic>();
        bool isCrit = false;
        // One roll decides the crit for every ProjectileBasic in this projectile. The chance is
        // the stats crit chance plus the weapon's own, so a sum of 0.25 crits on about one shot in
        // four.
        if(Random.Range(0f,1f) < statsManager.criticalChance + criticalChanceBasic)//擲骰子是否超過爆擊率
        {
            isCrit = true;
        }
        foreach (var item in projDamage)
        {
            item.damage = damage;
            item.attacker = owner;
            if (isCrit)
            {
                GameObject buffObj = null;
                // On a crit with an element buff, a buff object is parented to the projectile and
                // damage stays at its base value. Only BuffType.none replaces damage, and it swaps
                // in criticalDamage rather than adding to it.
                switch (buffType)
                {
                    case UnitStatsManager.BuffType.burning:
                        buffObj = Instantiate(controllerScript.buffBurning);
                        buffObj.transform.SetParent(item.transform);
                        break;
                    case UnitStatsManager.BuffType.stunning:
                        buffObj = Instantiate(controllerScript.buffStunned);
                        buffObj.transform.SetParent(item.transform);
                        break;
                    case UnitStatsManager.BuffType.poisonous:
                        buffObj = Instantiate(controllerScript.buffPoisoned);
                        buffObj.transform.SetParent(item.transform);
                        break;
                    case UnitStatsManager.BuffType.freezing:
                        buffObj = Instantiate(controllerScript.buffFrozen);
                        buffObj.transform.SetParent(item.transform);
                        break;
                    case UnitStatsManager.BuffType.none:
                        item.damage = criticalDamage;
                        break;
                    default:
                        break;
                }
                item.isCritical = true;
            }
            else
            {
                item.isCritical = false;
            }
        }

        // Recoil aims the camera stick at a point one unit ahead, raised by 0 to forceBack and
        // shifted sideways by up to ±forceBack, so the kick only ever goes upward.
        direction = cameraStock.transform.forward + cameraStock.transform.position;
        forwardPoint = direction + Random.Range(0f, forceBack) * cameraStock.transform.up +
            Random.Range(-forceBack, forceBack) * cameraStock.transform.right; // 往前的子彈飛行距離的結果
        cameraStock.transform.LookAt(forwardPoint);


        currentEntity.transform.localPosition = forcedPos;
    }
}
