/*
 * Shared UI helpers. Hide and Show fade their image lists over a duration in physics steps.
 * Scaling resizes a set of rect transforms, and OpenBrowser hands an address to the operating
 * system. ChangeCanvas starts the switching canvas's loading screen and swaps two canvases. Hide
 * and Show share isWorking, so only one fade of either kind runs at a time and calls made
 * meanwhile are dropped. InitialAddress must run before ChangeCanvas because it fills
 * controllerScript.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class InterfaceUIMethods : MonoBehaviour
{
    public Image[] image2Hide;
    public Image[] image2Show;

    /// <summary>
    /// Set when a fade starts and cleared when it ends; it guards Hide and Show together.
    /// </summary>
    private bool isWorking;

    private GameControllerScript controllerScript;

    public GameObject[] obj2Scale;

    private GameObject switchingCanvas;

    public GameObject canvas2Show;
    public GameObject canvas2Hide;
    public float loadingDuration;
    public float fadeDuration;

    private void Start()
    {
        InitialAddress();
    }

    public void InitialAddress()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    public void Hide(float duration)
    {
        if (!isWorking)
        {
            StartCoroutine(HideCoro(duration));
            isWorking = true;
        }
    }

    public void Show(float duration)
    {
        if (!isWorking)
        {
            StartCoroutine(ShowCoro(duration));
            isWorking = true;
        }
    }

    public void Scaling(float scale)
    {
        foreach (var item in obj2Scale)
        {
            // Scales x and y uniformly and keeps z at 1.
            item.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1);
        }
    }

    public void OpenBrowser(string address)
    {
        // UseShellExecute lets the operating system open the address with its default handler, for
        // example a browser for a web link.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address) { UseShellExecute = true });
    }

    public void ChangeCanvas()
    {
        switchingCanvas = controllerScript.switchingCanvas.gameObject;
        switchingCanvas.GetComponent<InterfaceSwitchingCanvas>().LoadNShow(loadingDuration, fadeDuration);
        
        // Either canvas field may be left empty; only the ones that are set get toggled.
        if (canvas2Show)
        {
            canvas2Show.SetActive(true);
        }

        if (canvas2Hide)
        {
            canvas2Hide.SetActive(false);
        }
    }

    #region general Methods

    private IEnumerator HideCoro(float duration)
    {
        float timeLeft = duration;

        // Images to hide restart from full opacity, and their buttons are disabled so they cannot
        // be clicked mid-fade.
        foreach (var item in image2Hide)
        {
            Color objectColor = item.color;
            objectColor.a = 1;
            item.color = objectColor;

            Button button = item.gameObject.GetComponent<Button>();
            if (button)
                button.enabled = false;
        }

        while (timeLeft > 0)
        {
            foreach (var item in image2Hide)
            {
                Color objectColor = item.color;
                if (objectColor.a > 0)
                {
                    // Remaining alpha divided by remaining time gives a linear fade that reaches
                    // about zero as timeLeft runs out.
                    float alphaDecrementPerS = objectColor.a / timeLeft;
                    objectColor.a -= alphaDecrementPerS * Time.fixedDeltaTime;

                    item.color = objectColor;
                }
            }
            
            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        foreach (var item in image2Hide)
        {
            // Images are disabled at the end, so a duration of zero or less skips the fade and
            // hides them at once.
            item.enabled = false;
        }

        isWorking = false;
    }

    private IEnumerator ShowCoro(float duration)
    {
        foreach (var item in image2Show)
        {
            Color objectColor = item.color;
            objectColor.a = 0;
            item.color = objectColor;
            // Images are enabled at alpha 0 so the fade-in starts invisible; their buttons stay
            // off until the fade ends.
            item.enabled = true;

            Button button = item.gameObject.GetComponent<Button>();
            if (button)
                button.enabled = false;
        }

        float timeLeft = duration;

        // Show
        while (timeLeft > 0)
        {
            foreach (var item in image2Show)
            {
                Color objectColor = item.color;
                if (objectColor.a < 1)
                {
                    // The same linear scheme in reverse: alpha 0 over 0.5 s with 0.02 s steps
                    // gains 1 / 0.5 × 0.02 = 0.04 per step.
                    float alphaIncrementPerS = (1 - objectColor.a) / timeLeft;
                    objectColor.a += alphaIncrementPerS * Time.fixedDeltaTime;

                    item.color = objectColor;
                }
            }

            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        foreach (var item in image2Show)
        {
            Button button = item.gameObject.GetComponent<Button>();
            if (button)
                button.enabled = true;
        }

        isWorking = false;
    }

    #endregion
}
