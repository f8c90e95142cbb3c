/*
 * Makes a minigun that must spin up before firing. While the input is held, rotRate rises at
 * warmUpRate per second, and only once it reaches 1 does isUsing become true. On release, isUsing
 * clears at once and the spin decays at half the warm-up speed. Each frame the pipes in obj1 turn
 * about their local z axis at rotRate × rotationSpeed degrees per second.
 */
using UnityEngine;

public class ItemMinigun : ItemBasicGun
{
    public float warmUpRate;//預熱速度
    public float rotationSpeed;
    float rotRate;
    bool isHolding;

    public override void OnStart()
    {
        base.OnStart();
        rotRate = 0;
        isHolding = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        RotatePipes();
        UpdateRotRate();
    }

    void RotatePipes()
    {
        if (currentEntity != null && rotRate > 0)
        {
            GameObject[] Pipes = currentEntity.GetComponent<GunEntity>().obj1;
            foreach (GameObject p in Pipes)
            {
                p.transform.Rotate(0, 0, rotRate * rotationSpeed * Time.deltaTime);
            }
        }
    }

    void UpdateRotRate()
    {
        if (!isHolding && rotRate > 0)
        {
            // Spin-down runs at half speed. For example, warmUpRate 2 spins up in 0.5 s and winds
            // down from full in 1 s.
            rotRate = Mathf.Max(0,rotRate - warmUpRate * Time.deltaTime /2);
        }
        if (isHolding)
        {
            if(rotRate < 1)
            {
                // This step can overshoot 1 for a single frame. The next frame clamps it to 1 and
                // enables firing.
                rotRate += warmUpRate * Time.deltaTime;
            }
            else
            {
                rotRate = 1;
                isUsing = true;
            }
        }
    }

    public override void Use()
    {
        isHolding = true;
    }

    public override void StopUse()
    {
        isHolding = false;
        isUsing = false;
    }
}
