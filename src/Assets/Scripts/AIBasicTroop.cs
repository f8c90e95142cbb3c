/*
 * Adds target detection to the basic AI. Each step it collects objects with targetTags within
 * detectRange that share this unit's room and sorts them nearest first into targetList. It then
 * points an optional AITurret at targetObj and sends the agent speed to the animator. targetObj is
 * chosen from targetList by subclasses. targetList is null whenever the game is paused or nothing
 * is found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class AIBasicTroop : AIBasic
{
    public int damage;
    public string [] targetTags; //偵測目標
    public string [] damageTags; //偵測目標
    public float detectRange;
    [HideInInspector] public GameObject targetObj;
    [HideInInspector] public List<GameObject> targetList;
    [HideInInspector] public AITurret aITurret;
    public override void OnStart(){
        base.OnStart();
        aITurret = gameObject.GetComponent<AITurret>();
        targetObj = null;
        targetList = null;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        RankTargets();
        RotateTurret();
        UpdateAnimator();
    }

    /// <summary>
    /// Rebuilds targetList every step as a fresh list sorted by distance from this unit.
    /// </summary>
    void RankTargets(){
        if (controllerScript.isPaused) {
            targetList = null;
            targetObj = null;
            return;
        }
        List <GameObject> candidates = new List<GameObject>();
        List <float> candsDis = new List<float>();
        List <GameObject> resultList = new List<GameObject>();
        List <float> resultDis = new List<float>();
        foreach (var tag in targetTags){
            var objs = GameObject.FindGameObjectsWithTag(tag);

            foreach (var obj in objs){
                float dis = Vector3.Distance(obj.transform.position, transform.position);
                if (dis > detectRange) {
                    continue;
                }

                // Player-tagged objects count only when this unit's grandparent is the main player
                // room. Other tags count only when the object has the same direct parent as this
                // unit.
                if (obj.CompareTag("Player")) {
                    if (!!controllerScript.main_Player_Room && transform.parent.parent == controllerScript.main_Player_Room.transform) {
                        candidates.Add(obj);
                        candsDis.Add(dis);
                    }
                }
                else if (transform.parent == obj.transform.parent) {
                    candidates.Add(obj);
                    candsDis.Add(dis);
                }
            }
        }
        if (candidates.Count > 0) {
            resultList.Add(candidates[0]);
            resultDis.Add(candsDis[0]);
            // Finding any candidate turns immortality off on the stats manager. Nothing here turns
            // it back on.
            statsManager.immortal = false;
        }
        else {
            targetList = null;
            targetObj = null;
            return;
        }

        // This is an insertion sort. Each candidate goes before the first result that is strictly
        // farther, so equal distances keep the order found. For example, distances 5, 2, 8 end as
        // 2, 5, 8.
        for (int i = 1; i < candidates.Count; i++) {
            bool fin = false;
            for (int j = 0; j < resultList.Count; j++) {
                if (candsDis[i] < resultDis[j]) {
                    fin = true;
                    resultList.Insert(j, candidates[i]);
                    resultDis.Insert (j, candsDis[i]);
                    break;
                }
            }
            if (!fin) {
                resultList.Add(candidates[i]);
                resultDis.Add(candsDis[i]);
            }
        }

        // Index 0 is the nearest candidate, which the subclasses rely on.
        targetList = resultList;
    }
    void RotateTurret(){
        if (!!aITurret && !!targetObj){
            // The turret aims at the AITargetOffset point when the target has one, otherwise at
            // the target's position.
            aITurret.targetPos = GetTargetPos(targetObj);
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

    void UpdateAnimator() {
        // The animator's Speed parameter follows the agent's actual velocity, not moveSpeed.
        animator.SetFloat("Speed", navMeshAgent.velocity.magnitude);
    }
}
