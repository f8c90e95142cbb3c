/*
 * Minimap panel. Each frame it turns the compass arrow against the camera's yaw, and on M it
 * cycles the map's scale through mapSizes. SetCompassPos moves the arrow onto an icon, and
 * SetLevel writes the level label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceMinimap : MonoBehaviour
{
    public Vector3[] mapSizes;
    public GameObject compassArrow;
    public Text levelText;

    private GameControllerScript controllerScript;

    /// <summary>
    /// Starts at 1 and advances before use, so the first press applies index 2, wrapping to 0; with
    /// three sizes the order is 2, 0, 1. Until the first press, the transform keeps its scene
    /// scale.
    /// </summary>
    private int sizePtr = 1;

    public void SetCompassPos(GameObject currentIcon)
    {
        compassArrow.transform.position = currentIcon.transform.position;
    }

    public void SetLevel(int levelID)
    {
        // levelID 3 shows "1 - 3".
        levelText.text = "1 - " + levelID.ToString();
    }

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        RotateCompass();
        ScaleMap();
    }

    private void ScaleMap()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            sizePtr++;

            if (sizePtr >= mapSizes.Length)
            {
                sizePtr = 0;
            }

            transform.localScale = mapSizes[sizePtr];
        }
    }

    private void RotateCompass()
    {
        Vector3 cameraUp = controllerScript.main_Camera.transform.rotation.eulerAngles;

        // Rotates about z by the negative camera yaw; a yaw of 90 gives -90.
        compassArrow.transform.localRotation = Quaternion.Euler(Vector3.forward * -cameraUp.y);
    }
}
