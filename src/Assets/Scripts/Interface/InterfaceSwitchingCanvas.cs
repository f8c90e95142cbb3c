/*
 * Loading-screen overlay. LoadNShow shows a loading string and a random tip for loadDuration, then
 * switches to the end string. It then fades the dark background and both texts out over
 * fadeDuration and deactivates itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceSwitchingCanvas : MonoBehaviour
{
    public Image darkBG;
    public Text loadingText;
    public Text tipText;
    public string loadingString;
    public string loadingEndString;
    public string[] tipStrings;

    public void LoadNShow(float loadDuration, float fadeDuration)
    {
        // Activated before the coroutine starts, because Unity cannot run a coroutine on an
        // inactive object. Zero for both durations just hides it again.
        gameObject.SetActive(true);

        if (loadDuration == 0 && fadeDuration == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(LoadNShowCoro(loadDuration, fadeDuration));
    }

    private IEnumerator LoadNShowCoro(float loadDuration, float fadeDuration)
    {
        loadingText.text = loadingString;
        // tipStrings must hold at least one entry.
        tipText.text = tipStrings[Random.Range(0, tipStrings.Length)];
        yield return new WaitForSeconds(loadDuration);

        loadingText.text = loadingEndString;

        float timeLeft = fadeDuration;

        darkBG.color = Color.black;
        loadingText.color = Color.white;
        tipText.color = Color.white;
        while (timeLeft > 0)
        {
            Color newColorDark = darkBG.color;
            Color newColorWhite = loadingText.color;
            if (newColorDark.a > 0)
            {
                // Dividing the remaining alpha by the remaining time gives a linear fade. Alpha 1
                // over 1 s with 0.02 s steps loses 0.02, then 0.98 / 0.98 × 0.02 = 0.02 again.
                float alphaDecrementPerS = newColorDark.a / timeLeft;
                newColorDark.a -= alphaDecrementPerS * Time.fixedDeltaTime;
                newColorWhite.a = newColorDark.a;
                darkBG.color = newColorDark;
                loadingText.color = newColorWhite;
                tipText.color = newColorWhite;
            }

            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        gameObject.SetActive(false);
    }
}
