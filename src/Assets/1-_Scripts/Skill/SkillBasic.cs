/*
 * Base skill with a cooldown: Update counts tickCD down to zero, and UseSkill runs the virtual
 * Skill and restarts the timer only when tickCD is zero and positive is true.
 */
using UnityEngine;

public class SkillBasic : MonoBehaviour
{

    public string skillName;
    public float cd;
    [HideInInspector]
    public float tickCD;


    // Update is called once per frame
    void Update()
    {
        CoolDown();
        UseSkill(false);
    }

    void CoolDown()
    {
        // Clamps at zero, which keeps the exact equality test in UseSkill reachable.
        if (tickCD >= 0)tickCD = Mathf.Max(0, tickCD - Time.deltaTime);
        else
        {
            tickCD = 0;
        }
    }

    public void UseSkill(bool positive)
    {
        if(tickCD==0&&positive)
        {
            
            Skill();
            tickCD = cd;
        }
    }

    public virtual void Skill()
    {
        //技能函数virtual

    }




}
