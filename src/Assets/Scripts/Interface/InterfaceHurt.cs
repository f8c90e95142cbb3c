/*
 * Shows a red screen flash. Its alpha starts at the given intensity and drops by fadePerS_255/255
 * per second in physics steps, then the object hides itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceHurt : MonoBehaviour
{
    public Image hurtBG;
    public float fadePerS_255;
    private float currentIntensity;

    public void HurtEffect(float intensity)
    {
        gameObject.SetActive(true);

        // A new hit stops the running fade and restarts it at the new intensity.
        StopAllCoroutines();
        StartCoroutine(HurtEffectCoro(intensity));
    }

    private IEnumerator HurtEffectCoro(float intensity)
    {
        Color hurtColor = Color.red;
        hurtColor.a = intensity;
        hurtBG.color = hurtColor;

        // With fadePerS_255 at 255 and fixedDeltaTime 0.02, alpha drops 0.02 per step, so
        // intensity 1 fades in about 50 steps. The last sliver below one step is zeroed after the
        // loop.
        while (hurtColor.a > fadePerS_255 / 255f * Time.fixedDeltaTime)
        {
            hurtColor.a -= fadePerS_255 / 255f * Time.fixedDeltaTime;
            currentIntensity = hurtColor.a;
            hurtBG.color = hurtColor;

            yield return new WaitForFixedUpdate();
        }

        hurtColor.a = 0;
        hurtBG.color = hurtColor;
        gameObject.SetActive(false);
    }
}
