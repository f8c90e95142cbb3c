/*
 * Places the camera object each frame at an offset from this object, pulled in along the offset
 * direction when a raycast hits something, with random shake added and a fixed local rotation.
 * SetAiming switches between two offset and angle pairs and hides one of two named layers from the
 * camera. Trumble arms a shake that KeepCameraPos decays by frame time. Update drives
 * KeepCameraPos, which reads the offset and angle fields that Start and SetAiming write.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject mainCamera;
    public float backDistance; //相机挡住物体的时候，与物体距离

    //摄像机位置要随着rigid旋转
    public Vector3 camOffset;
    public Vector3 camEulerAngle;
    public Vector3 camAimingOffset;
    public Vector3 camAimingEulerAngle;

    /// <summary>
    /// Active offset and rotation. Start loads the normal pair, and SetAiming switches between the
    /// normal and aiming pairs.
    /// </summary>
    private Vector3 offset;
    private Vector3 angle;
    //震动
    private float trumbleIntensity;
    private float trumbleDuration;
    
    // Start is called before the first frame update
    void Start()
    {
        offset = camOffset;
        angle = camEulerAngle;
        trumbleIntensity = 0;
        trumbleDuration = 0;
    }

    /// <summary>
    /// ~(1 &lt;&lt; layer) clears only that layer's bit, so every other layer stays visible. Aiming
    /// hides TPP Only, and not aiming hides FPP Only.
    /// </summary>
    public void SetAiming(bool isAiming)
    {
        if (isAiming)
        {
            var layerMask = ~(1 << LayerMask.NameToLayer("TPP Only"));
            mainCamera.GetComponent<Camera>().cullingMask = layerMask;
            offset = camAimingOffset;
            angle = camAimingEulerAngle;
        }
        else
        {
            var layerMask = ~(1 << LayerMask.NameToLayer("FPP Only"));
            mainCamera.GetComponent<Camera>().cullingMask = layerMask;
            offset = camOffset;
            angle = camEulerAngle;
        }
    }

    /// <summary>
    /// Overwrites any shake in progress rather than adding to it. KeepCameraPos counts the duration
    /// down in seconds.
    /// </summary>
    public void Trumble(float intensity, float duration)
    {
        trumbleIntensity = intensity;
        trumbleDuration = duration;
    }

    // Update is called once per frame
    void Update()
    {
        KeepCameraPos();
    }

    private void KeepCameraPos()
    {
        // The offset is treated as local to this transform: the ray runs along the offset
        // direction turned into world space, up to the offset's length.
        var dir = Vector3.Normalize(offset);
        RaycastHit hit;
        
        //tpp only和player碰撞体
        var layerMask = ~(1 << LayerMask.NameToLayer("TPP Only") | 1 << LayerMask.NameToLayer("Friendly Projectile") |
                          1 << LayerMask.NameToLayer("Enemy Projectile") | 1 << LayerMask.NameToLayer("Ignore Raycast") |
                          1 << LayerMask.NameToLayer("TransparentFX"));
        // The mask skips the five named layers so they can't pull the camera in. Example: offset
        // length 5, a hit at 3 and backDistance 0.5 put the camera 2.5 along dir.
        if (Physics.Raycast(transform.position, transform.TransformDirection(dir), out hit, offset.magnitude, layerMask))
        {
            mainCamera.transform.localPosition = dir * (hit.distance - backDistance);
            Debug.DrawRay(transform.position, transform.TransformDirection(dir) * hit.distance, Color.red);
        }
        else
        {
            mainCamera.transform.localPosition = offset;
        }

        //相机震动
        var trumble = Vector3.zero;
        // Each frame with time left picks a fresh random vector in a cube of half-size intensity.
        // Once the duration is zero or below, the position is left unshaken.
        if (trumbleDuration > 0)
        {
            trumble = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * trumbleIntensity;
            trumbleDuration -= Time.deltaTime;
        }

        mainCamera.transform.localPosition += trumble;
        
        // Rotation is set from angle alone, so shake moves the camera but never tilts it.
        mainCamera.transform.localRotation = Quaternion.Euler(angle);
    }
}
