/*
 * Blinks flashObj in step with the CircleBehavior event cycle.
 */
using UnityEngine;

public class CircleFlash : CircleBehavior
{
    public GameObject flashObj;

    //----------------------------------------

    public override void Action(int eventID)
    {
        // Even event IDs hide it and odd ones show it.
        switch (eventID % 2)
        {
            case 0:
                flashObj.SetActive(false);
                break;
            case 1:
                flashObj.SetActive(true);
                break;
        }
    }
}
