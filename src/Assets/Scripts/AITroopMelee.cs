/*
 * A melee troop. It takes the nearest entry of targetList as its target and walks toward it until
 * within meleeRange. Each step it checks the meleeHitBox volume for colliders with any target or
 * damage tag, which sets isMelee for the animator. On steps where isMeleeDamage is true and the
 * cooldown is zero, each damage-tagged object in the box that has a UnitStatsManager is hurt once,
 * an optional effect is spawned, and the cooldown restarts at leastDelta.
 */
using System.Collections.Generic;
using UnityEngine;

public class AITroopMelee : AIBasicTroop
{
    public float meleePerS; //每秒揮劍次數
    public float leastDelta; //揮劍下限
    /// <summary>
    /// Seconds until the next hit; 0 means ready.
    /// </summary>
    [HideInInspector] public float meleeDelta = 0;
    [HideInInspector] public bool isMelee;
    [HideInInspector] public bool isMeleeDamage;
    
    public float meleeRange; //近戰距離
    public GameObject meleeHitBox;
    public GameObject meleeEffect;

    public override void OnStart(){
        base.OnStart();
        meleeDelta = 0;
        isMelee = false;
        isMeleeDamage = false;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        FindClosestTarget();
        FollowNav();
        Melee();
        UpdateAnimator();
    }
    void UpdateAnimator(){
        animator.SetBool("IsMelee", isMelee);
        animator.SetFloat("MeleePerS", meleePerS);
    }
    void FindClosestTarget(){
        if (targetList != null){
            // targetList is sorted nearest first, so index 0 is the closest target. A null list
            // means nothing was found.
            targetObj = targetList[0];
        }
        else{
            targetObj = null;
        }
    }

    void FollowNav(){
        if (targetObj == null){
            // With no target the agent halts in place.
            navMeshAgent.isStopped = true;
            return;
        }
        // The unit chases while farther than meleeRange and stops once inside it. It also stops
        // during any swing, so it does not slide while attacking.
        if (!isMelee){
            navMeshAgent.isStopped = false;
            float dis = Vector3.Distance(targetObj.transform.position, transform.position); //到目標距離
            if (dis > meleeRange){
                navMeshAgent.SetDestination(targetObj.transform.position);
            }
            else{
                navMeshAgent.isStopped = true;
            }
        }
        else{
            navMeshAgent.isStopped = true;
        }
    }

    void Melee () {
        // The clamp below makes the cooldown land exactly on 0, which the damage test needs. For
        // example, 0.05 minus a 0.1 step becomes 0.
        if (meleeDelta > 0){
            meleeDelta -= Time.deltaTime;
        }
        if (meleeDelta < 0) {
            meleeDelta = 0;
        }

        // During cooldown isMelee keeps its last value and nothing is checked.
        if (meleeDelta > 0){
            return;
        }
        if (targetObj == null){
            isMelee = false;
            return;
        }

        isMelee = false;
        // The box half extents are half the hit box's world scale, and the box is turned by the
        // unit's rotation, not by the hit box's own rotation.
        Collider [] targets = Physics.OverlapBox(meleeHitBox.transform.position,  meleeHitBox.transform.lossyScale/2, transform.rotation);
        List<GameObject> damageObjLists = new List<GameObject> ();
        // isMelee turns true as soon as any collider carries a target tag or a damage tag, and the
        // scan stops there.
        foreach (var target in targets) {
            foreach (var tag in targetTags) {
                if (target.tag == tag) {
                    isMelee = true;
                    break;
                }
            }
            if (isMelee == false) {
                foreach (var tag in damageTags) {
                    if (target.tag == tag) {
                        isMelee = true;
                        break;
                    }
                }
            }
            if (isMelee == true) break;
        }

        // Damage needs both isMeleeDamage and a finished cooldown.
        if (isMeleeDamage && meleeDelta == 0){
            foreach (var target in targets){
                foreach (var tag in damageTags){
                    if (target.tag == tag){
                        // The list is deduplicated, so a unit with several colliders in the box is
                        // hurt only once per swing.
                        if (!damageObjLists.Contains(target.gameObject)){
                            damageObjLists.Add(target.gameObject);
                        }
                        break;
                    }
                }
            }
            if (damageObjLists.Count != 0){
                foreach (var damageObj in damageObjLists) {
                    UnitStatsManager targetStats = damageObj.GetComponent<UnitStatsManager>();
                    if (targetStats != null) {
                        AITargetOffset objOffset = damageObj.GetComponent<AITargetOffset>();
                        if (!!objOffset) {
                            // The hit point given to Hurt is the midpoint between the target's
                            // offset point and the hit box centre.
                            targetStats.Hurt(damage, gameObject, (objOffset.tagretPositionObj.transform.position + meleeHitBox.transform.position) / 2, false);
                        }
                        else {
                            targetStats.Hurt(damage, gameObject, (damageObj.transform.position + meleeHitBox.transform.position) / 2, false);
                        }
                        
                    }
                }
            }
            if (meleeEffect != null){
                // The effect spawns at the hit box's bottom face: its centre lowered by half its
                // world height.
                Instantiate(meleeEffect, meleeHitBox.transform.position - meleeHitBox.transform.lossyScale.y / 2 * Vector3.up, transform.rotation);
            }
            // The cooldown restarts even when nothing in the box was damageable.
            meleeDelta = leastDelta;
        }
    }
}
