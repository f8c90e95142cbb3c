/*
 * Forwards a unit's numbers to its HUD. Coin and mana-cost counts are written as text. Current and
 * maximum hp, armor and mana go to the InterfaceBarManager on the matching bar object. Each setter
 * does nothing when its target field is unassigned, so a box can wire up only some of the
 * displays. UnitStatsManager.RefreshUIStats sends each maximum before its current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsBoxScript : MonoBehaviour
{
    public Text blueText, goldText;
    public GameObject hpBar, armorBar, manaBar;
    public Text manaCostText;

    public void UpdateGold(int value)
    {
        if (goldText)
        {
            goldText.text = value.ToString();
        }
    }

    public void UpdateBlue(int value)
    {
        if (blueText)
        {
            blueText.text = value.ToString();
        }
    }

    public void UpdateHp(int value)
    {
        if (hpBar)
        {
            // GetComponent runs on every call, so the bar object must carry an
            // InterfaceBarManager.
            hpBar.GetComponent<InterfaceBarManager>().SetValue(value);
        }
    }

    public void UpdateMaxHp(int value)
    {
        if (hpBar)
        {
            hpBar.GetComponent<InterfaceBarManager>().SetMaxValue(value);
        }
    }

    public void UpdateArmor(int value)
    {
        if (armorBar)
        {
            armorBar.GetComponent<InterfaceBarManager>().SetValue(value);
        }
    }

    public void UpdateMaxArmor(int value)
    {
        if (armorBar)
        {
            armorBar.GetComponent<InterfaceBarManager>().SetMaxValue(value);
        }
    }

    public void UpdateMana(int value)
    {
        if (manaBar)
        {
            manaBar.GetComponent<InterfaceBarManager>().SetValue(value);
        }
    }

    public void UpdateMaxMana(int value)
    {
        if (manaBar)
        {
            manaBar.GetComponent<InterfaceBarManager>().SetMaxValue(value);
        }
    }

    public void UpdateManaCost(int value)
    {
        if (manaCostText)
        {
            manaCostText.text = value.ToString();
        }
    }
}
