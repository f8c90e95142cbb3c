/*
 * Each E press flips isOn and swaps which group is active: lightObj when on, darkObj when off.
 */
using UnityEngine;

public class InteractableLightSwitch : InteractableBasic
{
    public bool isOn;
    public GameObject[] lightObj;
    public GameObject[] darkObj;

    #region Interactions

    public override void InteractE()
    {
        base.InteractE();

        // The inspector value of isOn must match the scene's starting state, because the first
        // press only inverts it.
        if (isOn)
        {
            isOn = false;
            foreach (var item in lightObj)
            {
                item.SetActive(false);
            }

            foreach (var item in darkObj)
            {
                item.SetActive(true);
            }
        }
        else
        {
            isOn = true;
            foreach (var item in lightObj)
            {
                item.SetActive(true);
            }

            foreach (var item in darkObj)
            {
                item.SetActive(false);
            }
        }
    }

    #endregion
}
