/*
 * Runs the Level1 scene through the Play harness and checks weapons and projectiles against the
 * troops of one enemy room. Armed prepares each test by arming the player, placing it near the
 * room, filling the shared host, room, stats and troops fields, and starting the aim; TroopsHp,
 * Aim, Fire, Frames and ToTroop all rely on those fields. Gun tests hold, press or release mouse
 * buttons, step frames with Aim, and check mana, spawned object counts and troop hit points.
 * Projectile tests instantiate a prefab with Fire and step frames with Frames, which does not
 * re-aim.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Weapons (J4) and the projectiles no weapon fires (J5), against the troops of an enemy room.
public class WeaponTests
{
    Host host;
    LevelEnemyRoom room;
    UnitStatsManager stats;

    // Level1 with the weapon in hand, standing in an enemy room whose troops have seen the player, aiming at one.
    void Armed(string weapon)
    {
        // The fixed seed is passed so the same level, room and troops come up on every run; the
        // weapon's clone is faced on two separate frames before E is pressed.
        host = Play.Scene("Level1", "seed 5", "frames 100", "spawn " + weapon, "frames 30", "face " + weapon + "(Clone)", "frames 1",
            "face " + weapon + "(Clone)", "frames 1", "press E", "frames 2");
        // Takes the first scene root whose LevelBasicRoom is a LevelEnemyRoom; First throws if no
        // such root exists.
        room = (LevelEnemyRoom)Engine.Roots().Select(o => o.GetComponent<LevelBasicRoom>()).First(r => r is LevelEnemyRoom);
        // Puts the player 1 unit up and 3 units back along z from the room's origin.
        Play.Player.transform.position = room.transform.position + new Vector3(0, 1, -3);
        stats = Play.Player.GetComponent<UnitStatsManager>();
        // The troop list is taken once here, so TroopsHp always sums these same troops even after
        // more enemies appear.
        troops = room.currentEnemies.Select(e => e.GetComponent<UnitStatsManager>()).ToList();
        host.Frames(60);
        // Mouse1 stays held for the rest of the test.
        Play.Run(host, "hold Mouse1");
        Aim(30);
    }

    /// <summary>
    /// Each step re-faces an object named MeleeTroop(Clone) and advances one frame, so Aim(n)
    /// advances exactly n frames while tracking a moving troop.
    /// </summary>
    void Aim(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Play.Run(host, "face MeleeTroop(Clone)", "frames 1");
        }
    }

    // The troops of the wave the player met.
    System.Collections.Generic.List<UnitStatsManager> troops;

    /// <summary>
    /// The tests treat 80 as the untouched total, as the grenade test asserts before its explosion.
    /// </summary>
    int TroopsHp => troops.Sum(t => t.currentHp);

    static int Count(string name) => Engine.Named(name).Count();

    [Fact]
    public void GunFiresAtItsRateWhileManaLasts()
    {
        Armed("Pistol");
        var gun = Play.Player.GetComponentInChildren<GunEntity>();
        // A projectile of the troops' side on the way does not catch the cursor.
        var cursor = Play.Controller.cursorPhysical.GetComponent<WorldUI>();
        var stray = new GameObject("Stray", typeof(SphereCollider));
        stray.layer = LayerMask.NameToLayer("Enemy Projectile");
        stray.GetComponent<SphereCollider>().radius = 0.1f;
        // Places a small sphere on the enemy projectile layer, 0.5 units along the line from the
        // muzzle toward the cursor; a cursor still more than 0.2 away after one frame shows the
        // aim passed through it.
        stray.transform.position = gun.shootObj.transform.position + (cursor.worldPos - gun.shootObj.transform.position).normalized * 0.5f;
        Aim(1);
        Assert.True(Vector3.Distance(cursor.worldPos, stray.transform.position) > 0.2f);
        Object.Destroy(stray);
        // A mana orb lying ahead: its magnet does not stop the aim.
        Transform cam = Play.Controller.main_Camera.transform;
        Vector3 ahead = cam.position + cam.forward * 6;
        // The orb sits 6 units ahead of the camera at height 0.2, with its InteractableManaOrb
        // disabled.
        Object.Instantiate(Scenes.prefabs["ManaOrb"], new Vector3(ahead.x, 0.2f, ahead.z), Quaternion.identity).GetComponent<InteractableManaOrb>().enabled = false;
        Play.Run(host, "hold Mouse0");
        Aim(1);
        Assert.True(gun.fireLight.activeSelf);
        // After one firing frame the gun has kicked back to -0.1 local z and recovered
        // gunReturnSpeed times 0.02, compared to three decimal places.
        Assert.Equal(-0.1f + gun.gunReturnSpeed * 0.02f, gun.transform.localPosition.z, 3);
        Aim(49);
        // Over the 50 frames held so far, two shots at 4 mana each leave 200 - 8 = 192.
        Assert.Equal(200 - 2 * 4, stats.currrentMana);
        Assert.True(Play.Controller.cursorPhysical.activeSelf && Play.Controller.cursorPhysical.GetComponent<WorldUI>().enabled);
        Aim(30);
        Assert.True(TroopsHp < 80);

        // Spends all remaining mana; the next 10 frames let shots already in flight land before
        // the hit points are sampled.
        stats.CostMana(stats.currrentMana);
        Aim(10);
        int hp = TroopsHp;
        Aim(60);
        Assert.Equal(0, Count("Bullet(Clone)"));
        Assert.Equal(hp, TroopsHp);
    }

    [Theory]
    [InlineData("Pistol", UnitStatsManager.BuffType.none)]
    [InlineData("Shotgun", UnitStatsManager.BuffType.burning)]
    public void CriticalHitsDealCriticalDamageOrCarryABuff(string weapon, UnitStatsManager.BuffType buff)
    {
        Armed(weapon);
        var gun = Play.Player.GetComponentInChildren<ItemBasicGun>();
        // A chance of 1 makes every shot critical.
        gun.criticalChanceBasic = 1;
        Play.Run(host, "press Mouse0");
        Aim(1);
        var bullet = Engine.Roots().Select(o => o.GetComponent<ProjectileBullet>()).First(b => b != null);
        Assert.True(bullet.isCritical);
        // A weapon with no buff puts criticalDamage on the bullet; a weapon with a buff keeps its
        // base damage and applies the buff instead.
        Assert.Equal(buff == UnitStatsManager.BuffType.none ? gun.criticalDamage : gun.damage, bullet.damage);
        Aim(20);
        Assert.Equal(buff == UnitStatsManager.BuffType.burning, troops.Any(t => t.GetComponentInChildren<BuffBurning>() != null));
    }

    [Fact]
    public void ShotgunFiresItsFragments()
    {
        Armed("Shotgun");
        Play.Run(host, "hold Mouse0");
        Aim(1);
        // One trigger frame spawns five pellets and costs 6 mana, from 200 to 194.
        Assert.Equal(5, Count("Pellet(Clone)"));
        Assert.Equal(194, stats.currrentMana);
        Aim(20);
        Assert.True(TroopsHp < 80);
    }

    [Fact]
    public void ChargingGunFiresOnRelease()
    {
        Armed("ChargeGun");
        Play.Run(host, "hold Mouse0");
        Aim(40);
        // Forty frames of charging cost no mana; the release then costs 8, leaving 192.
        Assert.Equal(200, stats.currrentMana);
        Play.Run(host, "release Mouse0");
        Aim(1);
        Assert.Equal(192, stats.currrentMana);
        Aim(20);
        // The range 0 to 60 requires at least 20 of the 80 hit points to be gone.
        Assert.InRange(TroopsHp, 0, 60);
    }

    [Fact]
    public void RailgunScalesItsSlugByTheCharge()
    {
        Armed("Railgun");
        var ball = Play.Player.GetComponentInChildren<GunEntity>().obj1[0].transform;
        Play.Run(host, "hold Mouse0");
        Aim(38);
        // After 38 frames of charging, the charge ball's scale is 0.5 to one decimal place; the
        // slug fired on release carries the same scale.
        Assert.Equal(0.5f, ball.localScale.x, 1);
        Play.Run(host, "release Mouse0");
        Aim(1);
        var slug = Engine.Find("RailSlug(Clone)");
        Assert.Equal(0.5f, slug.transform.localScale.x, 1);
        Assert.InRange(slug.GetComponent<ProjectileBasic>().damage, 18, 22);
    }

    [Fact]
    public void LaserGunWarmsUpThenFiresABeam()
    {
        Armed("LaserGun");
        var smoke = Play.Player.GetComponentInChildren<GunEntity>().obj1[1].GetComponent<ParticleSystem>();
        Play.Run(host, "hold Mouse0");
        Aim(20);
        // No beam exists after 20 frames of holding, and there is one by frame 30.
        Assert.Equal(0, Count("LaserBeam(Clone)"));
        Aim(10);
        Assert.Equal(1, Count("LaserBeam(Clone)"));
        Assert.Equal(4, Engine.Named("LaserSpark(Clone)").Count(s => s.transform.parent == Engine.Find("LaserBeam(Clone)").transform));
        Assert.True(smoke.isPlaying);
        Aim(10);
        // Ten frames of beam leave exactly 50, so 30 damage was dealt.
        Assert.Equal(50, TroopsHp);
    }

    [Fact]
    public void MinigunSpinsUpBeforeFiring()
    {
        Armed("Minigun");
        var pipe = Play.Player.GetComponentInChildren<GunEntity>().obj1[0].transform;
        Play.Run(host, "hold Mouse0");
        Aim(45);
        // Forty-five frames of spinning cost no mana yet, though the pipe has turned.
        Assert.Equal(200, stats.currrentMana);
        Assert.NotEqual(0, pipe.localRotation.eulerAngles.z);
        Aim(30);
        Assert.True(stats.currrentMana < 200);
        Assert.True(TroopsHp < 80);
    }

    [Fact]
    public void NukeFallsOnTheTarget()
    {
        Armed("NukeLauncher");
        Play.Run(host, "hold Mouse0");
        Aim(1);
        Play.Run(host, "release Mouse0");
        // The target marker exists straight after release; the nuke appears within the next 60
        // frames, and all troops are at 0 within 60 more.
        Assert.Equal(1, Count("NukeTarget(Clone)"));
        Aim(60);
        Assert.Equal(1, Count("Nuke(Clone)"));
        Aim(60);
        Assert.Equal(0, TroopsHp);
    }

    [Fact]
    public void RocketLauncherFiresAtItsOwnRateWithoutMana()
    {
        Armed("RPG");
        Play.Run(host, "press Mouse0");
        Aim(1);
        Play.Run(host, "press Mouse0");
        Aim(1);
        // A second press one frame later adds no rocket, and a rocket costs no mana.
        Assert.Equal(1, Count("Rocket(Clone)"));
        Assert.Equal(200, stats.currrentMana);
        Aim(30);
        // One rocket takes 40 of the 80 hit points.
        Assert.Equal(40, TroopsHp);

        // The coins the troops drop land within reach and are taken.
        Aim(20);
        Play.Run(host, "press Mouse0");
        Aim(60);
        Assert.Equal(0, TroopsHp);
        Play.Run(host, "frames 100");
        // After the killing rocket and 100 more frames, no coin remains in the scene and the
        // player's gold has risen.
        Assert.Empty(Engine.Named("GoldCoin(Clone)"));
        Assert.True(stats.goldCoin > 0);
    }

    [Fact]
    public void BuilderBuildsWhereItPoints()
    {
        Armed("Builder");
        Play.Run(host, "press Mouse0");
        Aim(3);
        var ray = Engine.Find("ConstructionRay(Clone)").GetComponent<ProjectileConstructionRay>();
        var crate = Engine.Find("Crate(Clone)");
        // The crate must stand within one unit of the point the construction ray hit.
        Assert.True(Vector3.Distance(ray.hitPos, crate.transform.position) < 1);
    }

    // Fires a projectile prefab from the player's camera centre at the nearest troop, as a gun fires its projectile.
    ProjectileBasic Fire(string name, Vector3 direction, float speed)
    {
        Vector3 from = Play.Player.GetComponent<Player_Controller2>().cameraCenterObj.transform.position;
        var shot = Object.Instantiate(Scenes.prefabs[name], from, Quaternion.LookRotation(direction)).GetComponent<ProjectileBasic>();
        shot.GetComponent<Rigidbody>().velocity = direction.normalized * speed;
        // Naming the player as attacker makes the hit count as the player's, as a gun-fired
        // projectile would.
        shot.attacker = Play.Player;
        return shot;
    }

    /// <summary>
    /// Advances frames without re-facing the troop, unlike Aim.
    /// </summary>
    void Frames(int count) => Play.Run(host, "frames " + count);

    /// <summary>
    /// Vector from the given point to the first troop's target object.
    /// </summary>
    Vector3 ToTroop(Vector3 from) => troops.First().GetComponent<AITargetOffset>().tagretPositionObj.transform.position - from;

    Vector3 FromPlayer => ToTroop(Play.Player.GetComponent<Player_Controller2>().cameraCenterObj.transform.position);

    [Fact]
    public void LineBulletLeavesLinesSideways()
    {
        Armed("Pistol");
        var shot = Fire("LineBullet", FromPlayer, 5);
        shot.damage = 7;
        Frames(6);
        var line = Engine.Find("LineSegment(Clone)");
        Assert.True(Vector3.Angle(line.GetComponent<Rigidbody>().velocity, shot.transform.right) < 1);
        Frames(30);
        // One line-segment hit of 7 takes the total from 80 to 73.
        Assert.Equal(73, TroopsHp);
    }

    [Fact]
    public void FireworkBurstsIntoFragsOnHit()
    {
        Armed("Pistol");
        Fire("Firework", FromPlayer, 10).damage = 5;
        Frames(20);
        // One spark plus six fragments, and exactly the six fragments move at speed 10 within 0.1.
        Assert.Equal(1 + 6, Count("FireworkSpark(Clone)"));
        Assert.Equal(6, Engine.Named("FireworkSpark(Clone)").Count(f => Mathf.Abs(f.GetComponent<Rigidbody>().velocity.magnitude - 10) < 0.1f));
    }

    [Fact]
    public void GranadeSticksToATroopThenExplodes()
    {
        Armed("Pistol");
        Fire("Granade", FromPlayer, 8);
        Frames(20);
        var granade = Engine.Find("Granade(Clone)");
        // The grenade is parented to a troop and has done no damage yet; 100 frames later the
        // troops have lost at least 15.
        Assert.Contains(granade.transform.parent, troops.Select(t => t.transform));
        Assert.Equal(80, TroopsHp);
        Frames(100);
        Assert.True(TroopsHp <= 80 - 15);
    }

    [Fact]
    public void MissileTurnsToStrikeItsTarget()
    {
        Armed("Pistol");
        var missile = (ProjectileMissile)Fire("Missile", Vector3.up, 8);
        missile.targetObj = troops.First().gameObject;
        Play.Run(host, "frames 10");
        // Fired straight up at 8, the missile keeps exactly that velocity for 10 frames before
        // turning toward its target.
        Assert.Equal(new Vector3(0, 8, 0), missile.GetComponent<Rigidbody>().velocity);
        Play.Run(host, "frames 90");
        Assert.True(TroopsHp < 80);
    }
}
