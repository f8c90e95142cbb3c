/*
 * A mana pickup. Each InteractAuto call pushes its Rigidbody toward the player with trackForce.
 * Once the point at position plus centerPosOffset is within grabDistance, it gives manaRegePoint
 * through RegeMana and destroys itself. A player with no UnitStatsManager is only followed.
 */
using UnityEngine;

public class InteractableManaOrb : InteractableBasic
{
    public int manaRegePoint;
    public float grabDistance;
    public float trackForce;

    public override void InteractAuto(GameObject player)
    {
        base.InteractAuto(player);

        //跟随玩家
        var rigid = GetComponent<Rigidbody>();
        var moveDir = Vector3.Normalize(player.transform.position - transform.position);
        rigid.AddForce(moveDir * trackForce);
        //拾取
        if (Vector3.Distance(transform.position + centerPosOffset, player.transform.position) < grabDistance)
        {
            var stats = player.GetComponent<UnitStatsManager>();
            if (stats)
            {
                stats.RegeMana(manaRegePoint);

                Destroy(gameObject);
            }
        }
    }
}
