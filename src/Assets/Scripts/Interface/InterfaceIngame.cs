using UnityEngine;

public class InterfaceIngame : MonoBehaviour
{
    private GameControllerScript controllerScript;

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is checked every frame; passing true pauses without the key.
        PauseGame(false);
    }

    public void PauseGame(bool positive)
    {
        if (Input.GetKeyDown(KeyCode.Escape) || positive)
        {
            // Passes its own object to the pause canvas.
            controllerScript.pauseCanvas.GetComponent<InterfacePauseCanvas>().PauseGame(gameObject, false);
        }
    }
}
