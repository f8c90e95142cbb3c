/*
 * Fires fragCount pellets per shot by running the whole base shot repeatedly, so each pellet gets
 * its own spread, crit roll and camera kick, and latestBullet ends as the last pellet.
 */
using UnityEngine;

public class ItemShotgun : ItemBasicGun
{
    public int fragCount;
    public override void OnShoot()
    {
        for (int i = 0; i < fragCount; i++)
        {
            base.OnShoot();
        }
    }
}
