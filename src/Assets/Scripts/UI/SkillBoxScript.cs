/*
 * Pushes skill values into a UI box. The name and multiplier go straight into text fields.
 * Cooldown values go to the InterfaceBarManager on skillBar, whose maxValue also decides whether
 * the skill image shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillBoxScript : MonoBehaviour
{
    public GameObject skillBar;
    public GameObject skillImage;
    public Text skillNameText, skillMultiText;

    public void UpdateSkillName(string skillName)
    {
        skillNameText.text = skillName;
    }

    public void UpdateSkillMulti(int multi)
    {
        skillMultiText.text = multi.ToString();
    }

    public void UpdateSkillCd(float value)
    {
        if (skillBar)
        {
            InterfaceBarManager interfaceBarManager = skillBar.GetComponent<InterfaceBarManager>();
            interfaceBarManager.SetValue(value);
            // The image appears only once the value reaches maxValue: with a max of 3, a value of
            // 3 shows it and 2.9 hides it.
            if (value >= interfaceBarManager.maxValue)
            {
                skillImage.SetActive(true);
            }
            else
            {
                skillImage.SetActive(false);
            }
        }
    }

    public void UpdateMaxSkillCd(float value)
    {
        if (skillBar)
        {
            InterfaceBarManager interfaceBarManager = skillBar.GetComponent<InterfaceBarManager>();
            interfaceBarManager.SetMaxValue(value);
        }
    }
}
