/*
 * Poisons a unit. The first OnBuff call cuts the AIBasic moveSpeedMultiplier by 0.2 and the
 * AITroopRange shootFrequency by 0.1. Every call runs the same tick countdown as burning to deal
 * poisonDamage at poisonPerS hits per second. OnEnd gives back both cuts unless the unit is tagged
 * Dead.
 */
using UnityEngine;

public class BuffPoisoned : BuffBasic
{
    public float poisonPerS;
    public int poisonDamage;
    private bool slowed = false;
    private float tick;

    //----------------------------------------

    public override void OnBuff()
    {
        base.OnBuff();
        
        // Slowed
        if(!slowed)
        {
            AIBasic AITroopScript = statsManager.GetComponent<AIBasic>();
            if (AITroopScript)
                AITroopScript.moveSpeedMultiplier -= 0.2f;

            AITroopRange AITroopRangeScript = statsManager.GetComponent<AITroopRange>();
            if (AITroopRangeScript)
                AITroopRangeScript.shootFrequency -= 0.1f;

            // Set even when neither component exists, so the lookups run only once.
            slowed = true;
        }

        // Damage
        if (tick > 0)
        {
            tick -= Time.deltaTime;
        }
        else
        {
            // A poisonPerS of 4 gives 0.25 s between hits; tick starts at 0, so damage lands on
            // the first call.
            tick = 1 / poisonPerS;
            AITargetOffset AITargetOffsetScript = statsManager.GetComponent<AITargetOffset>();

            // Hurt with targetposition offset
            if (AITargetOffsetScript)
            {
                statsManager.Hurt(poisonDamage, attacker, AITargetOffsetScript.tagretPositionObj.transform.position, false);
            }
            else
            {
                statsManager.Hurt(poisonDamage, attacker, transform.parent.position, false);
            }
        }
    }

    //----------------------------------------

    public override void OnEnd()
    {
        base.OnEnd();

        // Undoes exactly the amounts taken in OnBuff; a Dead unit is not restored.
        if (slowed && !statsManager.CompareTag("Dead"))
        {
            AIBasic AITroopScript = statsManager.GetComponent<AIBasic>();
            if (AITroopScript)
                AITroopScript.moveSpeedMultiplier += 0.2f;

            AITroopRange AITroopRangeScript = statsManager.GetComponent<AITroopRange>();
            if (AITroopRangeScript)
                AITroopRangeScript.shootFrequency += 0.1f;
        }
    }
}
