/*
 * Pressing E opens the controller's fridge canvas through its InterfacePauseCanvas.
 */
using UnityEngine;

public class InteractableFridge : InteractableBasic
{
    #region Interactions

    public override void InteractE()
    {
        base.InteractE();

        controllerScript.fridgeCanvas.GetComponent<InterfacePauseCanvas>().PauseGame(null, false);
    }

    #endregion
}
