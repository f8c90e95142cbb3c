/*
 * Pins a screen-space UI element to a world point every frame. It projects worldPos through the
 * controller's main_Camera and adds anchoredPosOffset in pixels.
 */
using UnityEngine;

public class WorldUI : MonoBehaviour
{
    public Vector3 worldPos;
    public Vector3 anchoredPosOffset;

    private GameControllerScript controllerScript;

    public float maxDistance = 400;

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUIPos();
    }

    private void UpdateUIPos()
    {
        Camera camera = controllerScript.main_Camera;
        // Past maxDistance, or behind the camera (negative z), the element is parked off-screen at
        // 10000,10000 instead of being deactivated.
        if (Vector3.Distance(camera.transform.position, worldPos) > maxDistance)
        {
            transform.position = new Vector3(10000, 10000, 0);
            return;
        }
        Vector3 screenPos = camera.WorldToScreenPoint(worldPos);
        if (screenPos.z < 0)
        {
            transform.position = new Vector3(10000, 10000, 0);
        }
        else
        {
            transform.position = screenPos + anchoredPosOffset;
        }
    }
}
