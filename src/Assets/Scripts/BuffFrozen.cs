/*
 * Freezes a unit while the buff lasts: OnBuff switches off its AIBasic script and animator and
 * halts its NavMeshAgent, and OnEnd switches them back on.
 */
using UnityEngine;

public class BuffFrozen : BuffBasic
{
    public override void OnBuff()
    {
        base.OnBuff();
        AIBasic AIBasicScript = statsManager.GetComponent<AIBasic>();
        if(AIBasicScript)
        {
            // The agent is stopped only when isOnNavMesh, since Unity refuses isStopped on an
            // agent that is off the mesh.
            AIBasicScript.enabled = false;

            // Navmesh
            if (AIBasicScript.navMeshAgent && AIBasicScript.navMeshAgent.isOnNavMesh)
                AIBasicScript.navMeshAgent.isStopped = true;

            // Animatior
            if (AIBasicScript.animator)
                AIBasicScript.animator.enabled = false;
        }
    }

    //----------------------------------------

    public override void OnEnd()
    {
        base.OnEnd();
        AIBasic AIBasicScript = statsManager.GetComponent<AIBasic>();
        if (AIBasicScript)
        {
            // A unit tagged Dead keeps its AI, agent and animator off, so a corpse does not start
            // moving again.
            if (AIBasicScript.CompareTag("Dead"))
                return;

            AIBasicScript.enabled = true;

            // Navmesh
            if (AIBasicScript.navMeshAgent)
                AIBasicScript.navMeshAgent.enabled = true;
            // Animatior
            if (AIBasicScript.animator)
                AIBasicScript.animator.enabled = true;
        }
    }
}
