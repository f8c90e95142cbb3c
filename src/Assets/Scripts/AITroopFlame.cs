/*
 * A melee troop that plays its flame particle system on each AI step where the melee base reports
 * isMelee, and stops it otherwise.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(HpManager))]
public class AITroopFlame : AITroopMelee
{
    public GameObject flameEffect;

    public override void OnUpdate()
    {
        base.OnUpdate();
        Flame();
    }
    private void Flame(){
        if (isMelee){
            flameEffect.GetComponent<ParticleSystem>().Play();
        }
        else{
            flameEffect.GetComponent<ParticleSystem>().Stop();
        }
    }
}
