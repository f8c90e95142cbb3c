using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// Calls Action for events 0 to eventCount-1 in a loop, waiting timeDeltaList[eventPtr] seconds
/// after each, so timeDeltaList needs at least eventCount entries.
/// </summary>
public class CircleBehavior : MonoBehaviour {

    // Inherited script should pass the const value "EventCount" to this script.
    // Event ID is the index of target function to call.
    // To add events, extend this script(see example in CircleFlowing.cs).
    public int eventCount;

    // Parameters
    public float[] timeDeltaList;

    // Variables
    private int eventPtr;
    private bool isStopped;
    private Coroutine currentCoro;

    //----------------------------------------

    void Start () {
        eventPtr = 0;
        isStopped = false;
        StartCoroutine(Tick());
        OnStart();
    }

    void Update()
    {
        OnUpdate();
    }

    //----------------------------------------

    // Round of event drive, init the next event after a freezing of specific time.
    IEnumerator Tick()
    {
        while (true) {
            // Action runs before the wait, so event 0 fires at once when Start runs.
            Action(eventPtr);
            // Freeze
            yield return new WaitForSeconds(timeDeltaList[eventPtr]);
            // StopCircle holds the loop after the current wait ends, checking every physics step.
            // The next event is delayed, not skipped.
            while(isStopped)
            {
                yield return new WaitForFixedUpdate();
            }
            // Real call
            eventPtr++;
            // clamp the event id within the range
            if (eventPtr >= eventCount) eventPtr = 0;
        }
    }

    // Main event drive
    public virtual void Action(int eventID) { }

    //----------------------------------------

    // Init anything in "void Start()".
    public virtual void OnStart() { }

    // Init is not available here. This method is called once per frame. Just like "void Update()".
    public virtual void OnUpdate() { }

    //----------------------------------------

    public void StopCircle()
    {
        isStopped = true;
    }
    public void ResumeCircle()
    {
        isStopped = false;
    }

    public virtual void RestartCircle(){
        // This also ends coroutines that subclasses started. Start then resets to event 0, clears
        // a StopCircle and runs OnStart again.
        StopAllCoroutines();
        Start();
    }
}
