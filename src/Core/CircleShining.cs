/*
 * Eases a Light's range and intensity toward per-event targets. Action sets the goals from
 * lightRadius and lightIntensity, plus a per-second rate that reaches them within that event's
 * timeDeltaList span. The GradientLight coroutine started in OnStart then steps the light toward
 * them. The object needs a Light component.
 */
using UnityEngine;
using System.Collections;

public class CircleShining : CircleBehavior {
    public float[] lightRadius;
    public float[] lightIntensity;

    // Real parameters
    private float goalRadius;
    private float goalIntensity;
    private float currentRadius;
    private float currentIntensity;
    private float rateRadius;
    private float rateIntensity;

    //----------------------------------------

    public override void OnStart()
    {
        base.OnStart();
        currentRadius = 0;
        currentIntensity = 0;
        rateRadius = 0;
        rateIntensity = 0;

        // Run forever
        StartCoroutine(GradientLight());
    }

    public override void Action(int eventID)
    {
        // lightRadius and lightIntensity need an entry for every event ID up to eventCount - 1.
        goalRadius = lightRadius[eventID];
        goalIntensity = lightIntensity[eventID];
        // Going from a radius of 0 to 4 over 2 s gives a rateRadius of 2 per second.
        rateRadius = (goalRadius - currentRadius) / timeDeltaList[eventID];
        rateIntensity = (goalIntensity - currentIntensity) / timeDeltaList[eventID];
    }

    //----------------------------------------

    IEnumerator GradientLight()
    {
        while (true)
        {
            // Radius
            if (Mathf.Abs(goalRadius - currentRadius) > Mathf.Abs(rateRadius * Time.deltaTime))
            {
                currentRadius += rateRadius * Time.deltaTime;
            }
            else
            {
                // Snapping once the gap is no larger than one step keeps the value from
                // overshooting the goal.
                currentRadius = goalRadius;
            }

            // Intensity
            if (Mathf.Abs(goalIntensity - currentIntensity) > Mathf.Abs(rateIntensity * Time.deltaTime))
            {
                currentIntensity += rateIntensity * Time.deltaTime;
            }
            else
            {
                currentIntensity = goalIntensity;
            }

            gameObject.GetComponent<Light>().range = currentRadius;
            gameObject.GetComponent<Light>().intensity = currentIntensity;
            yield return new WaitForFixedUpdate();
        }
    }
}
