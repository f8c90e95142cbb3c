/*
 * Builds the plates of one wall post once its facing is known. Start reads the wall height and
 * unit length from the object tagged GameController and starts a coroutine. The coroutine waits
 * for facingDirection to be set, then stretches the shadow to the wall height. It adds a flat top
 * plate unless noTop is set, and stacks one plate per height unit on the facing side, all parented
 * to this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorateWall : MonoBehaviour
{
    /// <summary>
    /// Stays Undefined until the spawner assigns it; nothing is built before then.
    /// </summary>
    [HideInInspector] public FacingDirection facingDirection = FacingDirection.Undefined;
    public GameObject shadowShape;
    public bool noTop;

    private int wallHeight;
    private GameControllerScript controllerScript;
    private float unitLength;

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
        wallHeight = controllerScript.wallHeight;
        unitLength = controllerScript.unitLength;

        StartCoroutine(DecorateCoro());
    }

    IEnumerator DecorateCoro()
    {
        while (facingDirection == FacingDirection.Undefined)
        {
            // Checked once per physics step, so a direction assigned any time after Start is
            // picked up at the next check.
            yield return new WaitForFixedUpdate();
        }

        var wallPlates = controllerScript.wallPlateList;

        var shadowSize = shadowShape.transform.localScale;
        // Trimmed by 0.02 so the shadow stays just under the wall, e.g. 5.98 for wallHeight 3 and
        // unitLength 2.
        shadowSize.y = wallHeight * unitLength - 0.02f;
        shadowShape.transform.localScale = shadowSize;
        if (!noTop)
        {
            var temp = Instantiate(wallPlates[0], transform.position + Vector3.up * wallHeight * unitLength, Quaternion.Euler(Vector3.right * 90));
            temp.transform.SetParent(transform);
        }

        var thisRot = Quaternion.Euler(Vector3.zero);
        var thisPos = transform.position;
        // Each direction turns the plates toward it and moves them half a unit to that side of the
        // post.
        switch (facingDirection)
        {
            case FacingDirection.North:
                thisRot = Quaternion.Euler(Vector3.up * 180);
                thisPos += Vector3.forward * 0.5f * unitLength;
                break;
            case FacingDirection.South:
                thisRot = Quaternion.Euler(Vector3.up * 0);
                thisPos += Vector3.back * 0.5f * unitLength;
                break;
            case FacingDirection.West:
                thisRot = Quaternion.Euler(Vector3.up * 90);
                thisPos += Vector3.left * 0.5f * unitLength;
                break;
            case FacingDirection.East:
                thisRot = Quaternion.Euler(Vector3.up * -90);
                thisPos += Vector3.right * 0.5f * unitLength;
                break;
        }
        for (int i = 0; i < wallHeight; i++)
        {
            // Plate centres sit at (0.5 + i) units: wallHeight 3 and unitLength 2 give 1, 3 and 5,
            // below the top plate at 6.
            var temp = Instantiate(wallPlates[0], thisPos + Vector3.up * (0.5f + i) * unitLength, thisRot);
            temp.transform.SetParent(transform);
        }
    }

    public enum FacingDirection
    {
        North, South, West, East, Undefined
    }
}
