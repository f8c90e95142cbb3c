/*
 * Each frame, deactivates the obj2Hide objects when this object is farther than the controller's
 * viewDistance from main_Player, and reactivates them otherwise.
 */
using UnityEngine;

public class FarIgnore : MonoBehaviour {

    public GameObject[] obj2Hide;

    private GameControllerScript controllerScript;
    private bool oldVisible;

    //----------------------------------------

    void Start () {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }
	
	// Update is called once per frame
	void Update () {
        HideObj();
    }

    private void HideObj()
    {
        // With no main_Player, everything stays visible.
        bool visible = true;

        // Hide all children (actually, just disable them)
        if (controllerScript.main_Player && Vector3.Distance(transform.position, controllerScript.main_Player.transform.position) > controllerScript.viewDistance)
            visible = false;

        foreach (GameObject ob in obj2Hide)
        {
            ob.SetActive(visible);

            // Restart their circle behavior after about to set visible
            if(!oldVisible && visible)
            {
                // Deactivating an object stops its coroutines, so its circles are restarted when
                // it comes back. On the first frame oldVisible is false, so visible circles
                // restart once.
                CircleBehavior[] behaviorList = ob.GetComponentsInChildren<CircleBehavior>();
                foreach (CircleBehavior behavior in behaviorList)
                {
                    behavior.RestartCircle();
                }
            }
        }
        oldVisible = visible;
    }
}
