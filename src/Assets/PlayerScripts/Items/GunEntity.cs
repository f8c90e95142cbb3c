/*
 * Keeps a gun model easing back to its resting local position every frame and works out the unit
 * direction a shot should travel. GetDirect casts a ray from the main camera, so shots aim at
 * whatever lies at the centre of the view, and measures that direction from shootObj. It returns a
 * zero vector when the camera faces too far away from this object's forward, and ItemBasic treats
 * that zero as "don't fire". ItemBasic also switches fireLight on and off around each shot.
 */
using UnityEngine;

public class GunEntity : MonoBehaviour
{
    public GameObject shootObj;
    public GameObject fireLight;

    public float gunReturnSpeed = 0.1f;

    public GameObject[] obj1;

    //==========================================================================
    // Functional Group
    //==========================================================================

    // Get current general shooting direct by checking obstacle
    public Vector3 GetDirect()
    {
        Vector3 shootDirVec;

        // Bitwise complement of the four named layer bits, so the aim ray can hit every layer
        // except those four.
        LayerMask bulletLayerMask = ~((1 << LayerMask.NameToLayer("TPP Only")) | (1 << LayerMask.NameToLayer("Friendly Projectile")) |
            (1 << LayerMask.NameToLayer("Enemy Projectile")) | (1 << LayerMask.NameToLayer("TransparentFX")));

        // Input the transform of camera
        Transform mainCamTransform = Camera.main.transform;

        Vector2 cameraForward2D = new Vector2(mainCamTransform.forward.x, mainCamTransform.forward.z);
        Vector2 playerForward2D = new Vector2(transform.forward.x, transform.forward.z);

        // This is the angle between the camera's and this object's horizontal facings, from 0 to
        // 180 degrees. For example, forwards (0,0,1) and (1,0,1) give 45, which the check below
        // rejects.
        float angleRotateY = Vector3.Angle(cameraForward2D, playerForward2D);

        //Prevent angle over range
        if (Mathf.Abs(angleRotateY) > 30.0f)
        {
            return Vector3.zero;
        }

        // For the way that fire directly from gun
        RaycastHit hit;
        // Aims at the first hit within 400 units. With no hit, it aims at the point 400 units
        // along the camera's view, so the shot still heads toward the screen centre.
        if (Physics.Raycast(mainCamTransform.position, mainCamTransform.forward, out hit, 400.0f, bulletLayerMask))
        {
            shootDirVec = Vector3.Normalize(hit.point - shootObj.transform.position);
        }
        else
        {
            Vector3 tempPosition = mainCamTransform.forward * 400.0f + mainCamTransform.position;
            shootDirVec = Vector3.Normalize(tempPosition - shootObj.transform.position);
        }

        return shootDirVec;
    }

    // Every frame call once
    void Update()
    {
        ReturnGun();
    }



    //==========================================================================
    // Inner Function Group
    //==========================================================================

    // Global Item Class
    // Return gun to its default position
    void ReturnGun()
    {
        if (gameObject.transform.localPosition != Vector3.zero)
        {
            // The step is gunReturnSpeed times frame time. For example, 0.1 and 0.02 give a step
            // of 0.002, so an offset of 0.001 is snapped to zero instead of being stepped past.
            if (gameObject.transform.localPosition.magnitude > gunReturnSpeed * Time.deltaTime)
            {
                Vector3 directVector = Vector3.Normalize(-gameObject.transform.localPosition);
                gameObject.transform.localPosition += directVector * gunReturnSpeed * Time.deltaTime;
            }
            else
            {
                gameObject.transform.localPosition = Vector3.zero;
            }
        }
    }
}
