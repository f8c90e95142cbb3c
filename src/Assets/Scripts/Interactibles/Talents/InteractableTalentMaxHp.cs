/*
 * One-shot talent: raises max HP by 4, heals 4, then destroys itself.
 */
using UnityEngine;

public class InteractableTalentMaxHp : InteractableGrabbing
{
    #region Interactions

    public override void OnGrab()
    {
        base.OnGrab();

        statsManager.UpdateMaxHp(4);
        statsManager.Heal(4);

        Destroy(gameObject);
    }

    #endregion
}
