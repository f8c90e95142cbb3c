/*
 * Keeps a health bar on the in-game canvas for this object. Start creates it from the
 * GameControllerScript prefab under its canvas, and each frame the bar's WorldUI worldPos follows
 * hpBarObj. UpdateBar sets the fill and colour from a 0–1 rate and starts a 3-second timer;
 * SetBarVisibility counts that timer down and hides the bar at zero. UpdateBar relies on InitBar
 * having set hpBarCoor and hpBarSolid.
 */
using UnityEngine;

public class HpBarManager : MonoBehaviour
{
    public GameObject hpBarObj; //用于方位定位的，hp条在其位置生成
    public Vector3 hpBarScale;

    /// <summary>
    /// Public so HpManager.Scratch can destroy the bar when this object dies.
    /// </summary>
    [HideInInspector] public GameObject hpBar;

    private GameObject hpBarSolid;
    private GameObject hpBarCoor;

    /// <summary>
    /// Seconds the bar stays visible. At 0 it is hidden, so a new bar stays hidden until the first
    /// UpdateBar.
    /// </summary>
    private float timer;

    void Start()
    {
        hpBar = null;
        timer = 0;
        InitBar();
        SetBarVisibility();
    }

    // Update is called once per frame
    void Update()
    {
        SetBarPos();
        SetBarVisibility();
    }

    //传个比例就行
    public void UpdateBar(float rate)
    {
        // Only x is scaled, so a rate of 0.5 halves the fill's width.
        hpBarCoor.transform.localScale = new Vector3(rate, 1, 1);

        //血量颜色
        var R = Mathf.Min(1, -2 * rate + 2);
        var G = Mathf.Min(1, 2 * rate);
        var nowColor = new Color(R, G, 0.0f);
        hpBarSolid.GetComponent<UnityEngine.UI.Image>().color = nowColor;
        timer = 3f;
    }
    
    private void InitBar()
    {
        //实例化血条，把血条坐标装换成屏幕坐标，并挂在画布下，实现固定大小
        GameObject gameController = GameObject.FindWithTag("GameController");
        GameControllerScript controllerScript = gameController.GetComponent<GameControllerScript>();
        Canvas ui = controllerScript.ingameInterface;
        GameObject barGene = controllerScript.hpBar;
        // Only the spawn position uses Camera.main directly. Later placement goes through
        // WorldUI.worldPos, which SetBarPos refreshes every frame.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(hpBarObj.transform.position);
        hpBar = Instantiate(barGene, screenPos, Quaternion.Euler(Vector3.zero), ui.transform);
        hpBar.GetComponent<WorldUI>().worldPos = hpBarObj.transform.position; //hpbar面朝自己的挂载物体，提供坐标

        // 缩放血条
        hpBar.transform.localScale = hpBarScale;

        //用于更新hp条
        HpBarScript script = hpBar.GetComponent<HpBarScript>();
        // Cached for UpdateBar: hpBarCoor takes the scale and hpBarSolid the colour.
        hpBarCoor = script.hpBarCoor;
        hpBarSolid = script.hpBarSolid;
    }

    private void SetBarPos()
    {
        hpBar.GetComponent<WorldUI>().worldPos = hpBarObj.transform.position;
    }

    private void SetBarVisibility()
    {
        if (timer > 0)
        {
            hpBar.GetComponent<HpBarScript>().SetVisibility(true);
            // Clamped so the timer never goes below zero.
            timer = Mathf.Max(0, timer - Time.deltaTime);
        }
        else
        {
            hpBar.GetComponent<HpBarScript>().SetVisibility(false);
        }
    }
}
