/*
 * Shared logic for ranged troops. Each step Aim counts down shootDelta. When that reaches zero,
 * Aim picks targetObj, targetPos and destination from targetList: targets beyond range are chased,
 * targets that are too close are backed away from, and otherwise a sphere cast finds the first
 * in-range target with a clear line of fire. If no target is clear, it searches positions rotated
 * around the nearest target. Shoot then calls the subclass OnShoot while isShooting is set and the
 * cooldown is zero, and draws a new cooldown. The agent moves only while not aiming.
 */
using UnityEngine;
public class AITroopRange : AIBasicTroop
{    

    public float shootPerS; //每砲兵射擊數
    public float shootSpeed; //子彈速度
    /// <summary>
    /// x and y are the lower and upper bounds, in seconds, of the random cooldown between shots.
    /// </summary>
    public Vector2 leastDelta;// 砲兵間距限制
    
    public GameObject projectile; //子彈prefab
    public GameObject shootObj; //子彈射出口
    
    /// <summary>
    /// Seconds until the next shot; 0 means ready.
    /// </summary>
    [HideInInspector] public float shootDelta = 0;
    
    public float shootRange; //射程
    public float safeDistance; //安全距離
    
    public int adjustAngleStep; //彈道下次修正所轉角度
    public float hitRadius; //射線半徑
    public float errorRadius; //誤差半徑

    [HideInInspector] public Vector3 targetPos;
    /// <summary>
    /// The position Aim wants the unit to stand at.
    /// </summary>
    [HideInInspector] public Vector3 destination;

    [HideInInspector] public bool isAiming; //正在瞄準
    [HideInInspector] public bool isShooting; //正在射擊
    public bool isTimid = false; //感到威脅會離開視線
    public bool isSimpleFire; //遇到障礙物是否還會射擊

    /// <summary>
    /// While this is true, Aim leaves lockedTargetPos unchanged.
    /// </summary>
    [HideInInspector] public bool isLockedTarget; //準星需要鎖定
    [HideInInspector] public Vector3 lockedTargetPos; //被鎖定的目標位置
    /// <summary>
    /// Divides the shot cooldown and multiplies the animator's shoot rate.
    /// </summary>
    [HideInInspector] public float shootFrequency = 1; //射速修正，結構可使用


    /// <summary>
    /// Subclasses override this to fire. Shoot calls it when the cooldown is zero.
    /// </summary>
    public virtual void OnShoot(){}

    public override void OnStart(){
        base.OnStart();
        shootDelta = 0;
        targetPos = transform.position;
        destination = transform.position;  //預設為原地不動
        isAiming = false;
        isShooting = false;
        isLockedTarget = false;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        Aim();
        Shoot();
        FollowNav();
        UpdateAnimator();
    }
    void UpdateAnimator(){
        animator.SetBool("IsAiming", isAiming);
        // Negative frequencies are clamped to 0 for the animator.
        animator.SetFloat("ShootPerS", shootPerS * Mathf.Max(shootFrequency, 0));
    }

    void FollowNav(){
        if (targetObj == null){
            // With no target the agent halts in place.
            navMeshAgent.isStopped = true;
            return;
        }
        // The agent chases only while not aiming and farther than shootRange. Inside that range,
        // or while aiming, it is stopped.
        if (!isAiming) {
            navMeshAgent.isStopped = false;

            float dis = Vector3.Distance(targetObj.transform.position, transform.position);  //與目標的距離
            if (dis > shootRange) {
                navMeshAgent.SetDestination(targetObj.transform.position);
            }
            else{
                navMeshAgent.isStopped = true;
            }
        } else{
            navMeshAgent.isStopped = true;
        }
        
    }

    Vector3 GetTargetPos(GameObject targetObj) {
        if (!!targetObj) {
            var offset = targetObj.GetComponent<AITargetOffset>();
            if (!!offset) {
                return offset.tagretPositionObj.transform.position;
            }
            return targetObj.transform.position;
        }
        return transform.position;
    }

    void Aim () {
        //計算到下一次射擊秒數
        if (shootDelta > 0){
            // Clamping to zero lets the exact zero test in Shoot pass.
            shootDelta = Mathf.Max(shootDelta - Time.deltaTime, 0);
        }

        // During cooldown the previous target choice stays in effect.
        if (shootDelta > 0) {
            return;
        }
        Vector3 surfaceCenter = Vector3.up;

        float dis;
        bool needLeaveSight = false;

        // With no targets, targetPos becomes this unit's own position, which the laser subclasses
        // treat as idle.
        if (targetList == null) {
            targetPos = transform.position;
            destination = transform.position;
            //取消射擊
            isAiming = false;
            return ;//返回原地
        }
        
        // Distances are measured from the muzzle to the target's aim point, which is the
        // AITargetOffset point if the target has one.
        dis = Vector3.Distance(GetTargetPos(targetList[0]), shootObj.transform.position);
        surfaceCenter = Vector3.Normalize(GetTargetPos(targetList[0]) - shootObj.transform.position);

        // When the nearest target is out of range, it is chased and isAiming keeps its previous
        // value. isAiming is cleared only in the no-target branch above, so once set it stays set
        // while targets remain.
        if ( dis > shootRange) {
            targetObj = targetList[0];
            targetPos = GetTargetPos(targetObj);
            destination = GetTargetPos(targetObj);
            //太遠貼方法接下去跑
            return ;
        }
        
        // A target that is too close makes the destination a point safeDistance + 0.1 from the
        // target, on the line through the muzzle. For example, with safeDistance 5 the unit is
        // sent 5.1 away from the target on its own side. Timid units stop deciding here.
        if (dis < safeDistance) {
            needLeaveSight = true;
            targetObj = targetList[0];
            targetPos = GetTargetPos(targetObj);
            destination = GetTargetPos(targetList[0]) - surfaceCenter * (safeDistance + 0.1f);
            if (isTimid == true) return ;
        }

        //普通射線射擊
        if (isSimpleFire) {
            // Simple fire skips line-of-sight checks and aims at the nearest target, but not while
            // it should back off.
            if (needLeaveSight) {
                return ;
            }
            isAiming = true;
            targetObj = targetList[0];
            targetPos = GetTargetPos(targetObj);
            destination = transform.position;
            return ;
        }


        RaycastHit hitObj;
        // Colliders on the Ignore Raycast and TransparentFX layers are excluded from every cast.
        LayerMask mask = ~((1 << LayerMask.NameToLayer("Ignore Raycast")) | (1 << LayerMask.NameToLayer("TransparentFX"))); //不被射線射中的物件
        // targetList is sorted nearest first, so the first target beyond shootRange ends the scan.
        for (int t = 0; t < targetList.Count; t++) {
            dis = Vector3.Distance(GetTargetPos(targetList[t]), shootObj.transform.position);
            if ( dis > shootRange ) {
                break;
            }
            surfaceCenter = Vector3.Normalize(GetTargetPos(targetList[t]) - shootObj.transform.position);

            // Aiming starts only if the first collider the sphere hits carries a target or damage
            // tag. That collider may belong to a different object than the candidate.
            if (Physics.SphereCast(shootObj.transform.position, hitRadius, surfaceCenter, out hitObj, shootRange, mask)) {
                foreach (string tag in targetTags) {
                    if (hitObj.collider.tag == tag) {
                        targetObj = targetList[t];
                        targetPos = GetTargetPos(targetObj);
                        destination = transform.position;
                        isAiming = true;
                        break;
                    }
                }
                if (!isAiming) {
                    foreach (string tag in damageTags) {
                        if (hitObj.collider.tag == tag) {
                            targetObj = targetList[t];
                            targetPos = GetTargetPos(targetObj);
                            destination = transform.position;
                            isAiming = true;
                            break;
                        }
                    } //傷害方，有時會射到自己
                }
            } //否則射狀所及外道下一個，繼續判斷
            if (isAiming) {
                break;
            }
        }
        //若追蹤名單上的敵人都不中
        if (!isAiming) {
            if (needLeaveSight) {
                return ;
            }

            // No clear line to any target was found, so the search falls back to a new firing spot
            // around the nearest target.
            targetObj = targetList[0];
            dis = Vector3.Distance(GetTargetPos(targetObj), shootObj.transform.position);
            surfaceCenter = Vector3.Normalize(GetTargetPos(targetObj) - shootObj.transform.position);
            bool fin = false;
            //小於180度，先右轉判斷
            for (float degree = 0; degree < 180; degree += Mathf.Max(adjustAngleStep, 3)) {
                // Angles step by at least 3 degrees. For example, adjustAngleStep 10 tries 0, 10,
                // ..., 170, which is 18 tries, and each try picks a random side.
                float direction = -1; 
                if (Random.Range(0, 2) == 0) {
                    direction = 1;
                }
                // The muzzle itself is turned from the target back toward the muzzle line and then
                // yawed by the trial angle around world up. changedPos is the point at the same
                // distance from the target in that direction. The muzzle is left at the last
                // rotation tried.
                shootObj.transform.rotation = Quaternion.LookRotation(-surfaceCenter);
                shootObj.transform.Rotate(new Vector3(0, degree * direction, 0), Space.World);
                Vector3 dir = shootObj.transform.forward;
                Vector3 changedPos = dir * dis + GetTargetPos(targetObj);
                // At 0 degrees the test starts from the current destination plus the muzzle's
                // local offset instead.
                if (degree == 0) {
                    dir = Vector3.Normalize(destination + shootObj.transform.localPosition - GetTargetPos(targetObj));
                    changedPos = destination + shootObj.transform.localPosition;
                }
                // The sphere is cast from the candidate spot back toward the target.
                if (Physics.SphereCast(changedPos, hitRadius, -dir, out hitObj, shootRange, mask)) {
                    foreach (string tag in targetTags) {
                        if (hitObj.collider.tag == tag) {
                            fin = true;
                            break;
                        }
                    }
                    if (fin == false) {
                        foreach (string tag in damageTags) {
                            if (hitObj.collider.tag == tag) {
                                fin = true;
                                break;
                            }
                        } //傷害方，有時會射到自己 
                    }
                
                    if (fin == true) {
                        // The muzzle's local offset is subtracted, so the unit is placed such that
                        // its muzzle stands on the clear spot.
                        destination = changedPos - shootObj.transform.localPosition;
                        break;
                    }
                }
                
            }
            
            //左右兩邊都不行，就不射擊
            if (fin == false) {
                // If no clear spot is found, the unit aims at the target from where it is. Setting
                // isAiming also keeps the agent stopped.
                targetPos = GetTargetPos(targetObj);
                destination = GetTargetPos(targetObj);
                isAiming = true;
                return ;
            }
        }
        // lockedTargetPos follows targetPos except while a subclass holds the lock.
        if (!isLockedTarget){
            lockedTargetPos = targetPos;
        }
    }

    void Shoot () {
        if (isShooting && shootDelta == 0){
            OnShoot();
            // The new cooldown is random between leastDelta.x and leastDelta.y, divided by
            // shootFrequency with a 0.1 floor. For example, bounds 1 to 2 at frequency 2 give 0.5
            // to 1 s, and frequency 0 gives 10 to 20 s.
            shootDelta = Random.Range(leastDelta.x, leastDelta.y) / Mathf.Max(0.1f, shootFrequency);//射速修正
        }
    }
}
