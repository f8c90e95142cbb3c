/*
 * Charges the PlayerSkillController on this object or a parent by 5 whenever this unit kills a
 * victim tagged Hostile.
 */
using UnityEngine;

public class UnitEliminateController : MonoBehaviour
{
    private PlayerSkillController skillController;

    // Start is called before the first frame update
    void Start()
    {
        InitialAddress();
    }
    
    public void InitialAddress()
    {
        skillController = GetComponentInParent<PlayerSkillController>();
    }

    public void OnEliminate(GameObject victim)
    {
        // The controller is looked up again on every kill, so one added after Start is still
        // found.
        InitialAddress();
        if (skillController && victim.CompareTag("Hostile"))
        {
            skillController.ChargeSkill(5);
        }
    }
}
