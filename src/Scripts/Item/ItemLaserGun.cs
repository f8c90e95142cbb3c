/*
 * Makes a laser gun that needs a warm-up. While the input is held, Charge raises forceRate at
 * warmUpRate per second and animates a shrinking, fading-in sphere (obj1[0]). Once forceRate
 * reaches 1 it sets isUsing so the gun can fire. StopCharge runs first each frame and cancels
 * everything when the input is released mid-charge or a cooldown is running. Each shot also plays
 * the smoke particles in obj1[1].
 */
using UnityEngine;

public class ItemLaserGun : ItemBasicGun
{
    public GameObject explosionEffect = null;//爆炸霧
    public float warmUpRate;//預熱速度
    /// <summary>
    /// forceRate tracks warm-up progress from 0 to 1. sphereRate drives the sphere's pulse.
    /// </summary>
    float forceRate, sphereRate;
    bool isHolding;

    public override void OnStart()
    {
        base.OnStart();
        forceRate = 0;
        sphereRate = 0;
        isHolding = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        StopCharge();
        Charge();

    }

    public override void OnShoot()
    {
        base.OnShoot();
        GameObject smoke = currentEntity.GetComponent<GunEntity>().obj1[1];
        smoke.GetComponent<ParticleSystem>().Play();
    }

    void Charge()
    {
        if (!isHolding || shootDelta != 0)
        {
            return;
        }
        GameObject sphere = currentEntity.GetComponent<GunEntity>().obj1[0];
        if (forceRate < 1)
        {
            forceRate = Mathf.Min(forceRate + warmUpRate * Time.deltaTime, 1f);
            // sphereRate grows 20 times faster than forceRate and wraps to 0 on reaching 1, so the
            // sphere pulses several times during one warm-up.
            sphereRate = Mathf.Min(sphereRate + warmUpRate * forceRate * 20 * Time.deltaTime, 1f) / 1;
            // Scale 1 - sphereRate shrinks the sphere from full size to nothing within each pulse.
            sphere.transform.localScale = Vector3.one * Mathf.Max(1 - sphereRate, 0);
            var rend = sphere.GetComponentsInChildren<Renderer>();
            foreach (Renderer rd in rend)
            {
                // Reading rd.material gives each renderer its own material instance, so the alpha
                // change affects only this sphere.
                Color color = rd.material.GetColor("_TintColor");
                color.a = sphereRate;
                rd.material.SetColor("_TintColor",color);
            }
            sphere.SetActive(true);
            if (sphereRate >= 1)
            {
                sphereRate = 0;
            }
        }
        else
        {
            // Resetting forceRate makes the warm-up start again next frame while isUsing stays
            // true, until StopCharge sees the cooldown after a shot and clears it.
            isUsing = true;
            forceRate = 0;
            sphereRate = 0;
            sphere.transform.localScale = Vector3.one;
            sphere.SetActive(false);
        }
    }

    void StopCharge()
    {
        // Covers two cases: the input was released partway through warm-up, or a cooldown is
        // running after a shot.
        if ((!isHolding && forceRate > 0) || shootDelta > 0)
        {
            isUsing = false;
            forceRate = 0;
            sphereRate = 0;
            GameObject sphere = currentEntity.GetComponent<GunEntity>().obj1[0];
            sphere.transform.localScale = Vector3.one;
            sphere.SetActive(false);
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
