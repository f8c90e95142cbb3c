/*
 * One-shot talent: raises max armor by 1, restores 1 armor, then destroys itself.
 */
using UnityEngine;

public class InteractableTalentMaxArmor : InteractableGrabbing
{
    #region Interactions

    public override void OnGrab()
    {
        base.OnGrab();

        statsManager.UpdateMaxArmor(1);
        statsManager.HealArmor(1);

        Destroy(gameObject);
    }

    #endregion
}
