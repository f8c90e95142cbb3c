/*
 * Raises the unit's shootFrequency by 1 while the buff runs and takes it back in OnEnd.
 */
using UnityEngine;

public class BuffKnight : BuffBasic
{
    private bool promoted = false;

    //----------------------------------------

    public override void OnBuff()
    {
        base.OnBuff();
        // The promoted flag makes repeated OnBuff calls add the bonus only once.
        if (!promoted)
        {
            statsManager.shootFrequency += 1;
            promoted = true;
        }
    }

    //----------------------------------------

    public override void OnEnd()
    {
        base.OnEnd();
        if (promoted)
        {
            statsManager.shootFrequency -= 1;
        }
    }
}
