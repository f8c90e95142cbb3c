/*
 * Places one troop prefab in the entry room of a seeded Level1 and checks, after set frame counts,
 * whether it targets, moves, attacks or stays still. The Troop helpers load the scene and fill the
 * host, entry and troop fields that each fact then reads, so a fact calls them before it runs
 * host. Damage is judged by PlayerHealth, hit points plus armour, against 105, the total of an
 * untouched player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Enemy AI (J13): each troop class with the player in its room, through the host.
public class EnemyTests
{
    Host host;
    GameObject troop;
    LevelBasicRoom entry;

    int PlayerHealth => Play.Player.GetComponent<UnitStatsManager>().currentHp + Play.Player.GetComponent<UnitStatsManager>().currentArmor;

    // Level1 with the player in the entry room and a troop there, as an enemy room puts its troops under its decorations.
    T Troop<T>(string name, Vector3 offset) where T : AIBasicTroop
    {
        host = Play.Scene("Level1", "seed 5", "frames 100");
        entry = Engine.Roots().First(r => r.name == "EntryRoom(Clone)").GetComponent<LevelBasicRoom>();
        troop = Object.Instantiate(Scenes.prefabs[name], entry.transform.position + offset, Quaternion.identity);
        troop.transform.SetParent(entry.decorates.transform);
        return troop.GetComponent<T>();
    }

    /// <summary>
    /// The default puts the troop five units along z from the room centre. The asserted world
    /// positions, (0, 0, 30) and z = 5, place the entry room at the origin.
    /// </summary>
    T Troop<T>(string name) where T : AIBasicTroop => Troop<T>(name, new Vector3(0, 0, 5));

    [Fact]
    public void OutOfTheRoomOrRangeATroopStaysIdle()
    {
        var far = Troop<AITroopMelee>("MeleeTroop", new Vector3(0, 0, 30));
        // A second troop is created at (3, 0, 3) and then moved under the first enemy room's
        // decorations with its world position kept. It checks that a troop outside the player's
        // room does not take the player as its target.
        var other = Object.Instantiate(Scenes.prefabs["ShootTroop"], new Vector3(3, 0, 3), Quaternion.identity).GetComponent<AITroopShoot>();
        var room = Engine.Roots().Select(o => o.GetComponent<LevelEnemyRoom>()).First(r => r != null);
        other.transform.SetParent(room.decorates.transform, true);
        Play.Run(host, "frames 200");
        Assert.Null(far.targetObj);
        Assert.Null(other.targetObj);
        Assert.Equal(new Vector3(0, 0, 30), far.transform.position);
        Assert.Empty(Engine.Named("EnemyBullet(Clone)"));
        Assert.Equal(105, PlayerHealth);
    }

    [Fact]
    public void MeleeTroopChasesAndHits()
    {
        var ai = Troop<AITroopMelee>("MeleeTroop");
        Play.Run(host, "frames 200");
        // After 200 frames the troop has closed in from z = 5 to under 2.5 and has dealt at least
        // 8 damage. The player then steps 6 units back, and the troop is expected to follow to
        // within 2.5.
        Assert.True(ai.transform.position.z < 2.5f);
        Assert.True(ai.isMelee);
        Assert.True(PlayerHealth <= 105 - 8);

        Play.Player.transform.position += new Vector3(0, 0, -6);
        Play.Run(host, "frames 150");
        Assert.True(Vector3.Distance(ai.transform.position, Play.Player.transform.position) < 2.5f);
    }

    [Fact]
    public void FlameTroopBurnsWhileMeleeing()
    {
        var ai = Troop<AITroopFlame>("FlameTroop");
        Play.Run(host, "frames 60");
        // The flame is still off at frame 60, while the troop approaches, and is on by frame 200.
        Assert.False(ai.flameEffect.GetComponent<ParticleSystem>().isPlaying);
        Play.Run(host, "frames 140");
        Assert.True(ai.flameEffect.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(PlayerHealth < 105);
    }

    [Fact]
    public void ShootingTroopKeepsItsPlaceAndShoots()
    {
        var ai = Troop<AITroopShoot>("ShootTroop");
        Play.Run(host, "frames 120");
        Assert.True(ai.isAiming && ai.isShooting);
        Assert.Equal(5, ai.transform.position.z, 2);
        Play.Run(host, "frames 100");
        Assert.True(PlayerHealth < 105);
    }

    [Fact]
    public void MinigunTroopSpinsItsPipe()
    {
        var ai = Troop<AITroopMinigun>("MinigunTroop");
        Play.Run(host, "frames 120");
        Assert.Equal(720, ai.rotSpeed);
        Assert.NotEqual(Quaternion.identity, ai.pipe.transform.localRotation);
        Assert.True(PlayerHealth < 105);
    }

    [Fact]
    public void MissileTroopStrikesAtItsTarget()
    {
        Troop<AITroopMissile>("MissileTroop");
        Play.Run(host, "frames 80");
        // The missile fired by frame 80 homes on the player object. The defense troop's hover
        // missile below heads instead for the fixed position of the player's AITargetOffset target
        // object.
        Assert.Equal(Play.Player, Engine.Find("EnemyMissile(Clone)").GetComponent<ProjectileMissile>().targetObj);
        Play.Run(host, "frames 150");
        Assert.True(PlayerHealth < 105);
    }

    [Fact]
    public void DefenseTroopHoversMissilesToTheTargetPosition()
    {
        Troop<AIDefenseMissile>("DefenseTroop");
        Play.Run(host, "frames 80");
        var missile = Engine.Find("EnemyHoverMissile(Clone)").GetComponent<ProjectileMissile>();
        Assert.Equal(Play.Player.GetComponent<AITargetOffset>().tagretPositionObj.transform.position, missile.targetPos);
        Play.Run(host, "frames 150");
        Assert.True(PlayerHealth < 105);
    }

    [Fact]
    public void LaserTroopPreAimsThenFires()
    {
        var ai = Troop<AITroopLaser>("LaserTroop");
        Play.Run(host, "frames 70");
        Assert.True(ai.laserPreObj.activeSelf && ai.isLockedTarget);
        Play.Run(host, "frames 60");
        Assert.True(PlayerHealth < 105);
    }

    [Theory]
    [InlineData("LaserTrackTroop")]
    [InlineData("BossLaserTrack")]
    public void LaserTrackBeamHurtsWhatHasHp(string name)
    {
        var ai = Troop<AITroopLaserTrack>(name);
        Play.Run(host, "frames 80");
        Assert.True(ai.isAiming);
        // A projectile of its own side on the beam's path does not stop it.
        Transform beam = ai.laserObj.transform;
        var stray = new GameObject("Stray", typeof(SphereCollider));
        stray.layer = LayerMask.NameToLayer("Enemy Projectile");
        stray.transform.position = beam.position + beam.forward;
        // The barrel at z = 2.5 lies between the troop at z = 5 and the room centre, so the beam
        // meets it. Its hp is expected to fall below 30.
        Play.Run(host, "spawn Barrel 0 0.5 2.5");
        bool missiles = false;
        // Missiles are polled on every one of the 120 frames because one may appear and vanish
        // between two checks. Only the boss variant is expected to launch any.
        for (int i = 0; i < 120; i++)
        {
            Play.Run(host, "frames 1");
            missiles |= Engine.Find("EnemyHoverMissile(Clone)") != null;
        }
        Assert.True(Engine.Find("Barrel(Clone)").GetComponent<HpManager>().hp < 30);
        Assert.Equal(name == "BossLaserTrack", missiles);
    }

    [Fact]
    public void PausedTroopsStandIdle()
    {
        var ai = Troop<AITroopMelee>("MeleeTroop");
        // Escape is pressed after 70 frames. Over the next 60 frames the troop drops its target,
        // keeps its position to two decimals and deals no damage.
        Play.Run(host, "frames 70", "press Escape", "frames 2");
        Vector3 at = ai.transform.position;
        Play.Run(host, "frames 60");
        Assert.Null(ai.targetObj);
        Assert.Equal(at.ToString(), ai.transform.position.ToString());
        Assert.Equal(105, PlayerHealth);
    }
}
