/*
 * Shows a short-lived tip that destroys itself about 0.1 s after the latest SetTip call. Each call
 * resets that timer, so repeated calls keep the tip alive. Only the first call sets the text and
 * font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipTextScript : MonoBehaviour
{
    public Text tipText;

    private float lifeTime;

    private bool initialized;

    // Start is called before the first frame update
    void Start()
    {
        lifeTime = 0.1f;
        initialized = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (lifeTime > 0)
        {
            lifeTime = Mathf.Max(0, lifeTime - Time.deltaTime);
        }
        if (lifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetTip(string tip, int fontSize = 20)
    {
        lifeTime = 0.1f;
        if (initialized)
        {
            return;
        }
        tipText.text = tip;
        tipText.fontSize = fontSize;
        initialized = true;
    }
}
