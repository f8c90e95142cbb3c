/*
 * Drives the character-select screen. Hovering over a character dummy shows its name beside the
 * cursor, and holding the left mouse button on one opens a preview that fills the stat bars and
 * animates the camera and panels toward it. Escape or the back button plays that animation in
 * reverse. Update runs the three steps in order each frame, so EnterPreviewMenu and
 * ExitPreviewMenu see the dummy found in the same frame. isWorkingMenu is true while a transition
 * runs and isPreviewMenu while the preview is open; each entry point checks both, so one
 * transition never starts on top of another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceCharacterSelect : MonoBehaviour
{
    public Text identifyingText;
    public GameObject headTitle;

    public float menuOpenTime;
    public Image menuLeftBG;
    public Image menuRightBG;
    public Image menuHeadBG;
    public GameObject menuBottom;
    public Button buttonBack;
    public Button buttonGo;

    public GameObject statHP;
    public GameObject statArmor;
    public GameObject statMana;
    public GameObject statCritcal;
    public Text nameText;
    public Text headNameText;

    /// <summary>
    /// Dummy whose preview was last opened; InterfaceStartIngame reads it to spawn the chosen
    /// character.
    /// </summary>
    [HideInInspector] public InterfaceCharacterDummy characterDummySelected;
    GameControllerScript controllerScript;
    /// <summary>
    /// Dummy under the cursor this frame, or null; IdentifyCharacter rewrites it on every call.
    /// </summary>
    InterfaceCharacterDummy characterDummyPointing;
    bool isWorkingMenu;
    /// <summary>
    /// Stays at its default of false until a show transition completes.
    /// </summary>
    bool isPreviewMenu;

    //==========================================================================
    // Mono Function Group
    //==========================================================================

    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        characterDummyPointing = null;
        characterDummySelected = null;
        isWorkingMenu = false;
    }

    public void Update()
    {
        IdentifyCharacter();
        EnterPreviewMenu();
        ExitPreviewMenu(false);
    }

    //==========================================================================
    // Functional Group
    //==========================================================================

    // Show text corner of mouse if pointing character
    void IdentifyCharacter()
    {
        Ray newMouseShootRay = controllerScript.main_Camera.ScreenPointToRay(Input.mousePosition);
        // Uses the camera's culling mask, so only layers this camera renders can be picked.
        LayerMask playerLayerMask = controllerScript.main_Camera.cullingMask;
        RaycastHit hit;

        InterfaceCharacterDummy tempCharacterDummy = null;

        // Trigger colliders are ignored, and the ray stops at 100 units.
        if (Physics.Raycast(newMouseShootRay, out hit, 100.0f, playerLayerMask, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.CompareTag("CharacterDummy"))
            {
                tempCharacterDummy = hit.collider.gameObject.GetComponent<InterfaceCharacterDummy>();

                if (tempCharacterDummy)
                {
                    // Update postion (offset) to input
                    identifyingText.transform.position = Input.mousePosition;

                    if (tempCharacterDummy)
                        identifyingText.text = tempCharacterDummy.characterName;

                    identifyingText.gameObject.SetActive(true);
                }
            }
        }

        // Null when nothing qualifying was hit, which hides the tooltip below.
        characterDummyPointing = tempCharacterDummy;

        // Check not character dummy
        if (!characterDummyPointing)
        {
            identifyingText.gameObject.SetActive(false);
        }
    }

    void EnterPreviewMenu()
    {
        // GetMouseButton is true on every frame the button is held. The coroutine sets
        // isWorkingMenu before its first yield, though, so a held button starts only one
        // transition.
        if (characterDummyPointing && Input.GetMouseButton(0) && !isWorkingMenu && !isPreviewMenu)
        {
            characterDummySelected = characterDummyPointing;
            nameText.text = characterDummySelected.characterName;

            // Calculate indicator bar size and add value
            bool isSuccess = false;

            // The id must index characterList, and the prefab must also carry UnitInitStats, for
            // real values to be shown.
            if (characterDummySelected.characterID < controllerScript.characterList.Length)
            {
                UnitInitStats tempUnitInitStats = controllerScript.characterList[characterDummySelected.characterID].GetComponent<UnitInitStats>();

                if (tempUnitInitStats)
                {
                    isSuccess = true;
                    headNameText.text = tempUnitInitStats.characterName;

                    statHP.GetComponent<InterfaceBarManager>().SetValue(tempUnitInitStats.maxHp);
                    statArmor.GetComponent<InterfaceBarManager>().SetValue(tempUnitInitStats.maxArmor);
                    statMana.GetComponent<InterfaceBarManager>().SetValue(tempUnitInitStats.maxMana);
                    statCritcal.GetComponent<InterfaceBarManager>().SetValue(tempUnitInitStats.criticalChance);
                }
            }

            if (!isSuccess)
            {
                // Fallback when the id is out of range or the prefab has no UnitInitStats: a
                // placeholder name and 999 on every bar.
                headNameText.text = "Unknown";

                statHP.GetComponent<InterfaceBarManager>().SetValue(999.0f);
                statArmor.GetComponent<InterfaceBarManager>().SetValue(999.0f);
                statMana.GetComponent<InterfaceBarManager>().SetValue(999.0f);
                statCritcal.GetComponent<InterfaceBarManager>().SetValue(999.0f);
            }

            StartCoroutine(ShowPreviewMenuCoro());
        }
    }

    public void ExitPreviewMenu(bool positive)
    {
        // positive lets a button close the preview without Escape. It still does nothing while a
        // transition runs or when no preview is open.
        if (Input.GetKeyDown(KeyCode.Escape) || positive)
        {
            if (!isWorkingMenu && isPreviewMenu)
            {
                StartCoroutine(HidePreviewMenuCoro());
            }
        }
    }

    //==========================================================================
    // Coroutine Function Group
    //==========================================================================

    // Show camera follow dummy, terminate some UI element
    IEnumerator ShowPreviewMenuCoro()
    {
        // The buttons stay locked during the transition and are re-enabled at its end.
        buttonBack.enabled = false;
        buttonGo.enabled = false;

        isWorkingMenu = true;
        // Captured once, so the camera keeps heading to the same dummy even if the cursor moves
        // off it.
        InterfaceCharacterDummy targetDummy = characterDummyPointing;
        float timeLeft = menuOpenTime;

        while (timeLeft > 0.0f)
        {
            // Camera Position
            Vector3 vectorTo = targetDummy.characterCenterObj.transform.position - controllerScript.cameraStick.transform.position;
            // Each fixed step covers fixedDeltaTime/timeLeft of the remaining gap, so the move
            // ends on target when timeLeft reaches one step. For example, 10 units away with
            // menuOpenTime 0.5 and a 0.02 step, the first step moves 0.4.
            float moveSpeed = vectorTo.magnitude / timeLeft;
            controllerScript.cameraStick.transform.position += vectorTo.normalized * moveSpeed * Time.fixedDeltaTime;

            // Camera Rotation
            controllerScript.cameraStick.transform.Rotate(new Vector3(1.0f, 1.0f, 0.0f), -45.0f / menuOpenTime * Time.fixedDeltaTime);

            // Left BG position
            moveSpeed = -menuLeftBG.rectTransform.anchoredPosition.x / timeLeft;
            // The left panel slides its x toward 0. The same speed, reversed, is applied to the
            // right panel, which therefore mirrors the left one rather than heading for its own
            // target.
            menuLeftBG.rectTransform.anchoredPosition += moveSpeed * Vector2.right * Time.fixedDeltaTime;

            // Right BG position
            menuRightBG.rectTransform.anchoredPosition += moveSpeed * Vector2.left * Time.fixedDeltaTime;

            // Head title position
            RectTransform rectTrans = headTitle.GetComponent<RectTransform>();
            // The head title's y eases toward 50, while the head background and the bottom bar
            // ease toward 0.
            moveSpeed = (50.0f - rectTrans.anchoredPosition.y) / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Head BG position
            rectTrans = menuHeadBG.GetComponent<RectTransform>();
            moveSpeed = -rectTrans.anchoredPosition.y / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Bottom position
            rectTrans = menuBottom.GetComponent<RectTransform>();
            moveSpeed = -rectTrans.anchoredPosition.y / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Wait for next frame
            timeLeft -= Time.fixedDeltaTime;
            // Yielding WaitForFixedUpdate makes each iteration one physics step, matching the
            // fixedDeltaTime used in the steps above.
            yield return new WaitForFixedUpdate();
        }

        // Enable hidden element
        foreach (GameObject currentObj in controllerScript.characterSelectHiddenObj)
        {
            // Objects listed on the controller appear only after the animation finishes.
            currentObj.SetActive(true);
        }

        // Enable UI buttons
        buttonBack.enabled = true;
        buttonGo.enabled = true;

        // Preview Menu showed
        isPreviewMenu = true;
        isWorkingMenu = false;
    }

    // Hide camera follow dummy, return previous UI element
    IEnumerator HidePreviewMenuCoro()
    {
        // The buttons are disabled here and this coroutine does not re-enable them; they come back
        // at the end of the next show transition.
        buttonBack.enabled = false;
        buttonGo.enabled = false;

        // Disable hidden element
        foreach (GameObject currentObj in controllerScript.characterSelectHiddenObj)
        {
            // Preview-only objects disappear before the animation starts, the reverse of the show
            // order.
            currentObj.SetActive(false);
        }

        isWorkingMenu = true;
        InterfaceCharacterDummy targetDummy = characterDummyPointing;
        float timeLeft = menuOpenTime;

        while (timeLeft > 0.0f)
        {
            // Camera Position
            Vector3 vectorTo = controllerScript.characterSelectCameraPos - controllerScript.cameraStick.transform.position;
            // The camera heads back to the stored character-select position, and the rotation
            // below turns 45 degrees the other way, undoing the show turn.
            float moveSpeed = vectorTo.magnitude / timeLeft;
            controllerScript.cameraStick.transform.position += vectorTo.normalized * moveSpeed * Time.fixedDeltaTime;

            // Camera Rotation
            controllerScript.cameraStick.transform.Rotate(new Vector3(1.0f, 1.0f, 0.0f), 45.0f / menuOpenTime * Time.fixedDeltaTime);

            // Left BG position
            moveSpeed = (-250.0f - menuLeftBG.rectTransform.anchoredPosition.x) / timeLeft;
            // The panels ease back to their closed spots: left x at -250 with the right mirrored,
            // head title y at 0, head background y at 100, bottom y at -150.
            menuLeftBG.rectTransform.anchoredPosition += moveSpeed * Vector2.right * Time.fixedDeltaTime;

            // Right BG position
            menuRightBG.rectTransform.anchoredPosition += moveSpeed * Vector2.left * Time.fixedDeltaTime;

            // Head title position
            RectTransform rectTrans = headTitle.GetComponent<RectTransform>();
            moveSpeed = -rectTrans.anchoredPosition.y / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Head BG position
            rectTrans = menuHeadBG.GetComponent<RectTransform>();
            moveSpeed = (100.0f - rectTrans.anchoredPosition.y) / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Bottom position
            rectTrans = menuBottom.GetComponent<RectTransform>();
            moveSpeed = (-150.0f - rectTrans.anchoredPosition.y) / timeLeft;
            rectTrans.anchoredPosition += moveSpeed * Vector2.up * Time.fixedDeltaTime;

            // Wait for next frame
            timeLeft -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // Preview Menu hidden
        isPreviewMenu = false;
        // Both flags clear together, so the next click on a dummy can open a preview again.
        isWorkingMenu = false;
    }

    // Start to show UI element
    public void InitCharacterSelect()
    {
        // InterfaceStartCharacterSelect calls this to begin revealing the screen.
        StartCoroutine(EnablingCoro());
    }

    /// <summary>
    /// Because Singleton initial problem
    /// </summary>
    /// <returns>wait next frame</returns>
    IEnumerator EnablingCoro()
    {
        // Check singleton exist, wait for next frame
        if (!controllerScript)
        {
            // Handles a call made before Start has assigned controllerScript; only one step is
            // waited.
            yield return new WaitForFixedUpdate();
        }

        foreach (GameObject currentObj in controllerScript.characterSelectShowingObj)
        {
            currentObj.SetActive(true);
            // One physics step passes between objects, so they appear one after another.
            yield return new WaitForFixedUpdate();
        }
    }
}
