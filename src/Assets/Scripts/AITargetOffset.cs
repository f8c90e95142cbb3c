/*
 * Points troops at a chosen child object of this unit, so they aim and hit there instead of at the
 * unit's own position.
 */
using UnityEngine;

public class AITargetOffset : MonoBehaviour
{
    public GameObject tagretPositionObj;
}
