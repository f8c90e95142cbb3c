/*
 * A chest that opens on an E interaction when it isn't open yet. If isShopping is set, it first
 * charges price in gold. It then turns its lid over chestOpenDuration in fixed steps and launches
 * one item from chestShootObj. The item is the assigned treasure prefab, or what RollItem returns
 * when none is set, and subclasses override RollItem. Afterwards the Rigidbody's mass becomes 2
 * and the component disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractableChest : InteractableBasic
{
    public GameObject chestTop;
    public float chestOpenDuration;
    public float chestOpenAngle;

    public GameObject chestShootObj;

    public float treasureShootSpeed;
    public GameObject treasure;
    /// <summary>
    /// Set before the coroutine starts, so more E presses during the animation can't open it twice.
    /// </summary>
    [HideInInspector] public bool isOpened;

    public override void OnStart()
    {
        base.OnStart();
        isOpened = false;
    }

    //按E开箱子
    public override void InteractE()
    {
        base.InteractE();

        if (isOpened == false)
        {
            var doCoro = true;
            // InitialAddress runs before GoldCost. A failed charge leaves the chest closed and
            // still for sale.
            if (isShopping)
            {
                var stats = encounteredPlayer.GetComponent<UnitStatsManager>();
                stats.InitialAddress();
                if (stats.GoldCost(price) == false)
                {
                    doCoro = false;
                }
            }

            if (doCoro == true)
            {
                isOpened = true;
                StartCoroutine(OpenChest());
                isShopping = false;
            }
        }
    }

    //这个可以扫出对应类型的奖励
    public virtual GameObject RollItem()
    {
        return null;
    }

    private IEnumerator OpenChest()
    {
        //箱子打开
        float rotSpeed = chestOpenAngle / chestOpenDuration; //角速度,度/s
        while (chestOpenDuration > 0)
        {
            chestTop.transform.Rotate(Vector3.right * rotSpeed * Time.fixedDeltaTime, Space.Self);
            chestOpenDuration -= Time.fixedDeltaTime;
            // Waiting for each fixed step keeps each turn matched to fixedDeltaTime.
            yield return new WaitForFixedUpdate();
        }

        if (treasure == null)
        {
            treasure = RollItem();
        }

        if (treasure != null)
        {
            GameObject gotItem = Instantiate(treasure, chestShootObj.transform.position, Quaternion.Euler(Vector3.zero));
            Rigidbody rigid = gotItem.GetComponent<Rigidbody>();
            // The item prefab needs a Rigidbody, which gets its speed along chestShootObj's
            // forward axis.
            rigid.velocity = chestShootObj.transform.forward * treasureShootSpeed;
        }


        //质量增加，从此不可交互
        GetComponent<Rigidbody>().mass = 2;

        // isOpened already blocks reopening, and disabling the component stops the calls Unity
        // makes to it.
        enabled = false;
    }
}
