/*
 * A gold pickup. Each InteractAuto call pushes its Rigidbody toward the player with trackForce.
 * Once the point at position plus centerPosOffset is within grabDistance, it adds money through
 * GoldIncome and destroys itself. A player with no UnitStatsManager is only followed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableGoldCoin : InteractableBasic
{
    public int money;
    public float grabDistance;
    public float trackForce;

    public override void InteractAuto(GameObject player)
    {
        base.InteractAuto(player);

        //跟随玩家
        var rigid = GetComponent<Rigidbody>();
        var moveDir = Vector3.Normalize(player.transform.position - transform.position);
        rigid.AddForce(moveDir * trackForce);
        //抢钱
        if (Vector3.Distance(transform.position + centerPosOffset, player.transform.position) < grabDistance)
        {
            var stats = player.GetComponent<UnitStatsManager>();
            if (stats)
            {
                stats.GoldIncome(money);
                Destroy(gameObject);
            }
        }
    }
}
