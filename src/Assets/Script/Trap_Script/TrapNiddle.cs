/*
 * Drives a needle trap through a repeating cycle timed by tick: it sleeps, raises the needle over
 * moveTime, deals damage for damageTime, lowers it over moveTime and restarts.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapNiddle : MonoBehaviour
{
    public GameObject niddle;
    public GameObject hitBox;
    public float niddleHideHeight;
    public int damage;
    public string[] damageTags;
    private float tick;
    public float sleepTime;
    public float moveTime;
    public float damageTime;
    private List<UnitStatsManager> hitList;

    // Update is called once per frame
    void Update()
    {
        // With sleepTime 2, moveTime 0.5 and damageTime 1, the needle rises from 2 to 2.5, hurts
        // from 2.5 to 3.5, lowers until 4, and then tick resets; at 2.25 it sits at
        // niddleHideHeight / 2.
        if (tick > sleepTime && tick <= sleepTime + moveTime)
        {
            niddle.transform.localPosition = Vector3.up * (niddleHideHeight + (0 - niddleHideHeight) * (tick - sleepTime) / moveTime);
        }
        if (tick > sleepTime + moveTime && tick <= sleepTime + moveTime + damageTime)
        {
            HitDamage();
        }
        else
        {
            // Clearing the list outside the damage window lets each unit be hurt at most once per
            // cycle; when sleepTime is not negative, the first frame also creates the list here
            // before HitDamage needs it.
            hitList = new List<UnitStatsManager>();
        }
        if (tick > sleepTime + moveTime + damageTime && tick < sleepTime + moveTime + damageTime + moveTime)
        {
            niddle.transform.localPosition = Vector3.up * (niddleHideHeight * (tick - sleepTime - moveTime - damageTime) / moveTime);
        }
        if(tick >= sleepTime + moveTime + damageTime + moveTime)
        {
            tick = 0f;
        }

        tick += Time.deltaTime;
    }

    private void HitDamage()
    {
        // Half the hit box's world scale gives the box half-extents.
        var hitObjs = Physics.OverlapBox(hitBox.transform.position, hitBox.transform.lossyScale / 2, transform.rotation);

        foreach (var item in hitObjs)
        {
            var unitScript = item.GetComponentInParent<UnitStatsManager>();
            if (unitScript && !hitList.Contains(unitScript))
            {
                foreach (var tag in damageTags)
                {
                    // Only colliders whose tag is listed in damageTags take damage.
                    if (tag == item.tag)
                    {
                        hitList.Add(unitScript);
                        unitScript.Hurt(damage, null, transform.position);
                        break;
                    }
                }
            }
        }
    }
}
