/*
 * Drives a stat bar by scaling its image horizontally to currentValue / maxValue and, if a text
 * field is set, writing the value as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceBarManager : MonoBehaviour
{
    public Image bar;
    public float maxValue;
    public Text stat;
    public float currentValue;

    public void SetMaxValue(float value)
    {
        maxValue = value;
        SetValue(currentValue);
    }

    public void SetValue(float value)
    {
        // The value is clamped only from above. With maxValue 10, a value of 12 shows 10/10 at
        // full width, and 4 shows 4/10 at 0.4. maxValue must be nonzero.
        currentValue = Mathf.Min(maxValue, value);

        bar.rectTransform.localScale = new Vector2(currentValue / maxValue, 1);

        if (stat)
        {
            stat.text = currentValue.ToString() + "/" + maxValue.ToString();
        }
    }
}
