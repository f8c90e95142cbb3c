/*
 * Moves the object on a CircleBehavior cycle of two events. Event 0 glides it from LowPos to
 * HighPos over timeDeltaList[0] seconds, and event 1 brings it back over timeDeltaList[1]. The
 * move is in world space or, if isLocal, in local space.
 */
using UnityEngine;
using System.Collections;

public class CircleFlowing : CircleBehavior
{
    // Flow from LowPos to HighPos, then drops back to LowPos.
    public Vector3 HighPos;
    public Vector3 LowPos;
    public bool isLocal;

    //----------------------------------------

    public override void Action(int eventID)
    {
        // Event IDs other than 0 and 1 do nothing.
        switch (eventID)
        {
            case 0:
                StartCoroutine(FlowUp_0());
                break;
            case 1:
                StartCoroutine(FlowDown_1());
                break;
        }
    }

    IEnumerator FlowUp_0()
    {
        float timeLeft = timeDeltaList[0];
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;

            // Cosine interpolation
            Vector3 newPos = LowPos + (HighPos - LowPos) * (1 + Mathf.Cos(timeLeft / timeDeltaList[0] * Mathf.PI)) / 2;
            // The eased factor (1 + cos(πt/T)) / 2 is 0 at t = T, 0.5 at t = T/2 and 1 at t = 0,
            // so the move starts and ends slowly.
            if (isLocal) gameObject.transform.localPosition = newPos;
            else gameObject.transform.position = newPos;

            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator FlowDown_1()
    {
        float timeLeft = timeDeltaList[1];
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;

            // Cosine interpolation
            Vector3 newPos = HighPos - (HighPos - LowPos) * (1 + Mathf.Cos(timeLeft / timeDeltaList[1] * Mathf.PI)) / 2;
            if (isLocal) gameObject.transform.localPosition = newPos;
            else gameObject.transform.position = newPos;

            yield return new WaitForFixedUpdate();
        }
    }
}
