/*
 * Deals burnDamage to the buffed unit at a steady rate, counting tick down by Time.deltaTime on
 * each OnBuff call.
 */
using UnityEngine;

public class BuffBurning : BuffBasic
{
    public float burnPerS;
    public int burnDamage;
    private float tick;

    //----------------------------------------

    public override void OnBuff()
    {
        base.OnBuff();
        if (tick > 0)
        {
            tick -= Time.deltaTime;
        }
        else
        {
            // A burnPerS of 2 resets tick to 0.5 s between hits; tick starts at 0, so the first
            // call hits at once.
            tick = 1 / burnPerS;
            AITargetOffset AITargetOffsetScript = statsManager.GetComponent<AITargetOffset>();

            // Hurt with targetposition offset
            if (AITargetOffsetScript)
            {
                statsManager.Hurt(burnDamage, attacker, AITargetOffsetScript.tagretPositionObj.transform.position, false);
            }
            else
            {
                statsManager.Hurt(burnDamage, attacker, transform.parent.position, false);
            }
        }
    }
}
