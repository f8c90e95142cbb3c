/*
 * Runs the pause overlay. PauseGame hides a given canvas, frees the cursor and animates the head,
 * bottom and centre panels into view. ResumeGame, triggered by Escape in Update or by a button,
 * restores that canvas, locks the cursor and animates the panels out. controllerScript.isPaused is
 * set as soon as pausing starts but is cleared only after the closing animation ends, and
 * isWorkingMenu blocks both entry points while either animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterfacePauseCanvas : MonoBehaviour
{
    public float openDuration;
    public float closeDuration;
    public GameObject pauseHead;
    public GameObject pauseCenter;
    public GameObject pauseBottom;
    public Button[] buttons;

    bool isWorkingMenu;
    /// <summary>
    /// Once a forever pause sets this, nothing in this class clears it.
    /// </summary>
    bool isForever;

    GameControllerScript controllerScript;
    /// <summary>
    /// Canvas hidden by the last PauseGame and shown again on resume; may be null.
    /// </summary>
    GameObject canvas2Restore;

    //==========================================================================
    // Mono Function Group
    //==========================================================================

    // Use this for initialization
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        // Update runs only while this object is active, so Escape is watched only while the
        // overlay is up.
        ResumeGame(false);
    }

    //==========================================================================
    // Functional Group
    //==========================================================================

    // Called when pause button pressed
    // forever means cannot be resume
    public void PauseGame(GameObject canvas2HidePause, bool forever = false)
    {
        if (forever)
        {
            // Set even if the pause below is skipped because the game is already paused or
            // animating.
            isForever = forever;
        }

        // Check script controller is assign
        if (!controllerScript)
        {
            // PauseGame can be reached before Start has run, for example while this canvas is
            // still inactive, so the controller is looked up here.
            Start();
        }

        if (!controllerScript.isPaused && !isWorkingMenu)
        {
            controllerScript.isPaused = true;
            canvas2Restore = canvas2HidePause;

            if (canvas2Restore)
            {
                canvas2Restore.SetActive(false);
            }

            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;



            // The canvas must be activated before StartCoroutine, since a coroutine cannot start
            // on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(ShowPauseMenuCoro());
        }
    }

    /// <summary>
    /// Using by coroutine
    /// </summary>
    /// <returns>wait until moving completed</returns>
    IEnumerator ShowPauseMenuCoro()
    {
        // Set before the first yield, so Escape cannot begin a resume until the opening animation
        // ends.
        isWorkingMenu = true;

        // Disable all UI buttons on canvas
        foreach (Button currentButton in buttons)
        {
            currentButton.enabled = false;
        }


        float timeLeft = openDuration;
        while (timeLeft > 0.0f)
        {
            // Head position
            RectTransform rectTrans = pauseHead.GetComponent<RectTransform>();
            // The head's x and y scale each move by fixedDeltaTime/timeLeft of their remaining
            // gap. For example, x at -800 with openDuration 0.3 and a 0.02 step gives a first move
            // of about 53.
            float moveSpeed = -rectTrans.anchoredPosition.x / timeLeft;
            float scaleSpeed = (1.0f - rectTrans.localScale.y) / timeLeft;

            rectTrans.anchoredPosition += Vector2.right * moveSpeed * Time.fixedDeltaTime;
            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;

            // Bottom position
            rectTrans = pauseBottom.GetComponent<RectTransform>();

            // The bottom reuses the head's speeds and moves the opposite way in x, so it mirrors
            // the head rather than heading for its own target.
            rectTrans.anchoredPosition += Vector2.left * moveSpeed * Time.fixedDeltaTime;
            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;

            // Center case
            rectTrans = pauseCenter.GetComponent<RectTransform>();

            // The centre panel only scales; its position is set after the loop.
            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;


            // Wait next frame
            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Final Position-
        RectTransform finalRectTrans = pauseHead.GetComponent<RectTransform>();
        // Snaps to the exact end values, since the stepped loop can stop short of them or pass
        // them.
        finalRectTrans.anchoredPosition = new Vector2(0.0f, finalRectTrans.anchoredPosition.y);
        finalRectTrans.localScale = Vector2.one;

        finalRectTrans = pauseBottom.GetComponent<RectTransform>();
        finalRectTrans.anchoredPosition = new Vector2(0.0f, finalRectTrans.anchoredPosition.y);
        finalRectTrans.localScale = Vector2.one;

        finalRectTrans = pauseCenter.GetComponent<RectTransform>();
        finalRectTrans.anchoredPosition = Vector2.zero;
        finalRectTrans.localScale = Vector2.one;

        // Enable all UI buttons on canvas
        foreach (Button currentButton in buttons)
        {
            currentButton.enabled = true;
        }

        isWorkingMenu = false;
    }


    // Called when resume button pressed
    public void ResumeGame(bool positive)
    {
        // A forever pause cannot be resumed, not even by a button.
        if (isForever)
        {
            return;
        }

        if (controllerScript.isPaused && !isWorkingMenu)
        {
            // positive lets a button resume without Escape.
            if (Input.GetKeyDown(KeyCode.Escape) || positive)
            {
                if (canvas2Restore)
                {
                    canvas2Restore.SetActive(true);
                }

                // The cursor is locked again at once, while isPaused stays true until
                // HidePauseMenuCoro finishes.
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                StartCoroutine(HidePauseMenuCoro());
            }
        }
    }


    /// <summary>
    /// use by coroutine
    /// </summary>
    /// <returns>wait until moving completed</returns>
    IEnumerator HidePauseMenuCoro()
    {
        isWorkingMenu = true;

        // Disable all UI buttons on canvas
        foreach (Button currentButton in buttons)
        {
            currentButton.enabled = false;
        }

        float timeLeft = closeDuration;
        while (timeLeft > 0.0f)
        {
            // Head position
            RectTransform rectTrans = pauseHead.GetComponent<RectTransform>();
            // The head eases toward x -800 and y scale 0, and the bottom and centre reuse these
            // speeds as in the opening animation.
            float moveSpeed = (-800.0f - rectTrans.anchoredPosition.x) / timeLeft;
            rectTrans.anchoredPosition += Vector2.right * moveSpeed * Time.fixedDeltaTime;

            float scaleSpeed = -rectTrans.localScale.y / timeLeft;
            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;

            // Bottom position
            rectTrans = pauseBottom.GetComponent<RectTransform>();

            rectTrans.anchoredPosition += Vector2.left * moveSpeed * Time.fixedDeltaTime;
            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;

            // Center case
            rectTrans = pauseCenter.GetComponent<RectTransform>();

            rectTrans.localScale += Vector3.up * scaleSpeed * Time.fixedDeltaTime;


            // Wait next frame
            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Final Position
        RectTransform finalRectTrans = pauseHead.GetComponent<RectTransform>();
        finalRectTrans.anchoredPosition = new Vector2(-800.0f, finalRectTrans.anchoredPosition.y);
        // Closed state: head at x -800, bottom at 800, and all three panels flattened to zero
        // height.
        finalRectTrans.localScale = Vector2.right;

        finalRectTrans = pauseBottom.GetComponent<RectTransform>();
        finalRectTrans.anchoredPosition = new Vector2(800.0f, finalRectTrans.anchoredPosition.y);
        finalRectTrans.localScale = Vector2.right;

        finalRectTrans = pauseCenter.GetComponent<RectTransform>();
        finalRectTrans.anchoredPosition = Vector2.zero;
        finalRectTrans.localScale = Vector2.right;


        // Disable the canvas
        gameObject.SetActive(false);

        // Enable the program
        controllerScript.isPaused = false;

        // isPaused was cleared just above, after the canvas was hidden, so gameplay resumes only
        // once closing has finished.
        isWorkingMenu = false;
    }
}
