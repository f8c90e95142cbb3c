/*
 * A timed effect attached under a unit. Each frame it finds the nearest UnitStatsManager from its
 * parent upward, calls OnBuff and counts lifeTime down. When lifeTime reaches zero, or the unit is
 * tagged Dead, it calls OnEnd and destroys itself. Subclasses fill in OnBuff and OnEnd.
 */
using UnityEngine;

public class BuffBasic : MonoBehaviour
{
    public float lifeTime;
    [HideInInspector] public GameObject attacker;
    [HideInInspector] public UnitStatsManager statsManager;
    // Update is called once per frame
    void Update()
    {
        if (!!transform.parent) {
            
            // The owner is looked up again every frame, so after reparenting the buff acts on the
            // new owner. With no parent or no stats manager nothing runs, including the countdown.
            statsManager = transform.parent.GetComponentInParent<UnitStatsManager>();

            if (!!statsManager) {
                OnBuff();

                // A lifeTime of zero or less ends the buff on its first frame, after a single
                // OnBuff.
                if (lifeTime > 0) {
                    lifeTime -= Time.deltaTime;
                }
                if (lifeTime <= 0 || statsManager.gameObject.CompareTag("Dead")) {
                    OnEnd();
                    Destroy(gameObject);
                }
            }
        }
    }
    public virtual void OnBuff(){}
    public virtual void OnEnd(){}
}
