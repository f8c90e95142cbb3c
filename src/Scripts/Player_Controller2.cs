/*
 * Turns keyboard and mouse input into character movement, camera orbit and weapon pitch. Update
 * only latches the jump press, while FixedUpdate reads the remaining input, rotates the camera
 * stick and the weapon slot, and passes direction, crouch, jump and facing to Player_MovementCC2.
 * A facing of Vector3.forward * 9999 stands for no camera-locked facing; the code detects it by
 * its length being greater than 1.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Player_Controller2 : MonoBehaviour
{
    public float mouseSensitivity;
    public GameObject cameraCenterObj;

    public GameObject weaponSlot;    

    private GameControllerScript controllerScript;
    private Player_MovementCC2 playerMovement2;

    private GameObject cameraStick;
    private Transform cameraTrans;

    private Vector3 cameraForward;
    private Vector3 movement;

    /// <summary>
    /// Set in Update and cleared after FixedUpdate uses it, so a press is not lost when a frame
    /// runs no physics step.
    /// </summary>
    private bool jumped;

    // Use this for initialization
    private void Start()
    {
        controllerScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerScript>();
        cameraStick = controllerScript.cameraStick;
        cameraTrans = controllerScript.main_Camera.transform;
        playerMovement2 = GetComponent<Player_MovementCC2>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!jumped)
        {
            // The latch holds the press until FixedUpdate consumes it, because GetButtonDown is
            // true for only one frame.
            jumped = CrossPlatformInputManager.GetButtonDown("Jump");
        }
    }

    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        if (controllerScript.isPaused)
        {
            // While paused, the character gets no movement, crouch or jump, plus the long forward
            // vector for its facing.
            playerMovement2.Move(Vector3.zero, false, false, Vector3.forward * 9999);
            return;
        }

        // read inputs
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        float mx = Input.GetAxis("Mouse X") * mouseSensitivity;
        float my = Input.GetAxis("Mouse Y") * mouseSensitivity;
        bool crouch = Input.GetKey(KeyCode.C);

        cameraStick.transform.position = cameraCenterObj.transform.position;

        Vector3 camStickEuler = cameraStick.transform.localRotation.eulerAngles;
        // Mouse Y tilts the pitch and mouse X turns the yaw; ClampDirectionX limits the pitch.
        cameraStick.transform.rotation = Quaternion.Euler(new Vector3(ClampDirectionX(camStickEuler.x - my), camStickEuler.y + mx, camStickEuler.z));

        // Keeps the long sentinel unless a mouse button is held, in which case the facing is the
        // flattened, normalised camera forward.
        Vector3 playerFwd = Vector3.forward * 9999;
        if (Input.GetMouseButton(1) || Input.GetMouseButton(0))
        {
            playerFwd = cameraTrans.forward;
            playerFwd.y = 0;
            playerFwd.Normalize();
        }

        CameraController camController = cameraStick.GetComponent<CameraController>();
        camController.SetAiming(Input.GetMouseButton(1));

        Vector3 weaponEuler = weaponSlot.transform.localRotation.eulerAngles;
        Vector3 weaponRot;
        // Only the sentinel is longer than 1, so without a mouse button the weapon also adds half
        // of the camera's own X angle.
        if(playerFwd.magnitude > 1)
        {
            weaponRot = new Vector3(cameraStick.transform.rotation.eulerAngles.x + (camController.camEulerAngle.x * 0.5f), weaponEuler.y, weaponEuler.z);
        }
        else
        {
            weaponRot = new Vector3(cameraStick.transform.rotation.eulerAngles.x, weaponEuler.y, weaponEuler.z);
        }
        weaponSlot.transform.localRotation = Quaternion.Euler(weaponRot);


        // calculate move direction to pass to character
        if (cameraTrans != null)
        {
            // calculate camera relative direction to move:
            cameraForward = Vector3.Scale(cameraTrans.forward, new Vector3(1, 0, 1)).normalized;
            // The camera forward is flattened onto XZ, so vertical input moves along the ground
            // and horizontal input strafes along the camera's right.
            movement = v * cameraForward + h * cameraTrans.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            movement = v * Vector3.forward + h * Vector3.right;
        }

        // pass all parameters to the character control script
        playerMovement2.Move(movement, crouch, jumped, playerFwd);
        // Cleared only after Move has received the jump, so each press is sent once.
        jumped = false;
    }

    private float ClampDirectionX(float dx)
    {
        // Euler X lies in 0..360, so 180 to 280 clamps up to 280 (80° up) and 50 to 180 clamps
        // down to 50; for example, 45 - (-10) = 55 becomes 50.
        if(dx < 280 && dx > 180)
        {
            dx = 280;
        }
        else if(dx > 50 && dx < 180)
        {
            dx = 50;
        }

        return dx;
    }
}
