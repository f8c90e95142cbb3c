// The enemies, one prefab for every AI class, with the parts their code reads. What animation clips drive in
// Unity (isShooting, isMeleeDamage, rotSpeed, the laser's pre-aim object) is bound to the Animator's parameters.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds an enemy prefab with a collider, a targeting offset and a turret, fills its stats and
    /// returns the AI component T, so Melee and Ranged can go on to set their own fields.
    /// </summary>
    static T Troop<T>(string name, int hp, int armor, int damage, float moveSpeed) where T : AIBasicTroop
    {
        var e = Prefab(name, typeof(T), typeof(BoxCollider), typeof(AITargetOffset), typeof(AITurret));
        // Traps list "Hostile" in their damageTags, so this tag lets traps hurt enemies too.
        e.tag = "Hostile";
        e.layer = LayerMask.NameToLayer("Enemy Layer");
        var box = e.GetComponent<BoxCollider>();
        // A centre of 1 and a height of 2 make the box span y 0 to 2, standing on the prefab's
        // origin.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        var stats = e.GetComponent<UnitStatsManager>();
        stats.isAI = true;
        stats.immortal = true;
        // Chained assignment starts each enemy at full hp and armor.
        stats.maxHp = stats.currentHp = hp;
        stats.maxArmor = stats.currentArmor = armor;
        stats.armorRegePerS = 1;
        stats.armorRegeCd = 5;
        stats.goldCoin = 15;
        stats.currrentMana = 30;
        stats.effectScale = Vector3.one;
        stats.effectUIOffsetY = 2.5f;
        (stats.orgEntity, stats.fragment) = Breakable(e.transform);
        stats.debrisTime = 2;
        var turret = e.GetComponent<AITurret>();
        // The shoot point and the melee hit box hang under this turret (see Melee and Ranged), so
        // they turn with it.
        turret.turret = Obj("Turret", e.transform, new Vector3(0, 1.2f, 0));
        turret.axis = new Vector3(1, 0, 1);
        turret.rotateSpeed = 180;
        // The target point is at y 1, the middle of the collider box.
        e.GetComponent<AITargetOffset>().tagretPositionObj = Obj("TargetPoint", e.transform, new Vector3(0, 1, 0));
        var ai = e.GetComponent<T>();
        ai.damage = damage;
        // Enemies target and damage only "Player"-tagged objects.
        ai.targetTags = new[] { "Player" };
        ai.damageTags = new[] { "Player" };
        ai.detectRange = 25;
        ai.moveSpeed = moveSpeed;
        ai.sleepTime = 1;
        return ai;
    }

    static T Melee<T>(string name, int hp, int damage) where T : AITroopMelee
    {
        // Every melee troop gets 0 armor and a move speed of 3.5.
        var ai = Troop<T>(name, hp, 0, damage, 3.5f);
        ai.meleePerS = 1;
        ai.leastDelta = 1;
        ai.meleeRange = 1.5f;
        // One unit in front of the turret and 0.2 below it, which puts the box at y 1.0, the
        // body's middle; with a scale of 1.5 x 2 x 1.5 it is about as deep as meleeRange.
        ai.meleeHitBox = Obj("HitBox", ai.GetComponent<AITurret>().turret.transform, new Vector3(0, -0.2f, 1));
        ai.meleeHitBox.transform.localScale = new Vector3(1.5f, 2, 1.5f);
        ai.GetComponent<Animator>().Bind("IsMelee", ai, "isMeleeDamage", 1, 0);
        return ai;
    }

    static T Ranged<T>(string name, int hp, int armor, int damage, GameObject projectile, Vector2 leastDelta) where T : AITroopRange
    {
        // Every ranged troop moves at 3; armor comes from the caller.
        var ai = Troop<T>(name, hp, armor, damage, 3);
        // The shoot point is 0.8 in front of the turret, so projectiles leave in the direction the
        // turret faces.
        ai.shootObj = Obj("ShootPoint", ai.GetComponent<AITurret>().turret.transform, new Vector3(0, 0, 0.8f));
        ai.projectile = projectile;
        ai.shootPerS = 1;
        ai.shootSpeed = 15;
        // The caller sets the range: 0.8 to 1.5 for ShootTroop, 0.1 to 0.2 for the minigun.
        ai.leastDelta = leastDelta;
        ai.shootRange = 12;
        ai.safeDistance = 4;
        ai.adjustAngleStep = 15;
        ai.hitRadius = 0.2f;
        ai.errorRadius = 0.1f;
        ai.GetComponent<Animator>().Bind("IsAiming", ai, "isShooting", 1, 0);
        return ai;
    }

    /// <summary>
    /// A laser track on the "Enemy Projectile" layer, parented to a shoot point; it damages both
    /// "Untagged" and "Player" objects.
    /// </summary>
    static ProjectileLaserTrack Track(string name, Transform parent)
    {
        var track = Obj(name, parent, typeof(ProjectileLaserTrack), typeof(MeshRenderer)).GetComponent<ProjectileLaserTrack>();
        track.gameObject.layer = LayerMask.NameToLayer("Enemy Projectile");
        track.immortal = true;
        track.radiusRange = new Vector2(0.05f, 0.1f);
        track.maxLength = 30;
        track.hitEffect = Obj("HitEffect", track.transform, typeof(MeshRenderer));
        track.damage = 5;
        track.damageTags = new[] { "Untagged", "Player" };
        return track;
    }

    static void Enemies()
    {
        // The projectile prefabs are made before the troops because Ranged takes them as
        // arguments; one explosion prefab serves the missiles and the beam.
        var explosion = Explosion("EnemyExplosion", 2).gameObject;
        var bullet = Projectile<ProjectileBullet>("EnemyBullet", false, 3).gameObject;
        var missile = Missile("EnemyMissile", false, MissleNavTypes.Strike, explosion).gameObject;
        var hover = Missile("EnemyHoverMissile", false, MissleNavTypes.Hover, explosion);
        hover.damage = 8;
        var beam = Laser<ProjectileLaser>("EnemyLaserBeam", false, 40);
        beam.explosionEffect = explosion;
        beam.explosionRadius = 1;

        Melee<AITroopMelee>("MeleeTroop", 40, 8);
        // FlameTroop also carries its own HpManager, set here to the same 50 hp and the same model
        // object that Troop's Breakable made.
        var flame = Melee<AITroopFlame>("FlameTroop", 50, 4);
        // The flame is a child of the hit box, so it follows the turret.
        flame.flameEffect = Obj("Flame", flame.meleeHitBox.transform, typeof(ParticleSystem));
        var flameHp = flame.GetComponent<HpManager>();
        flameHp.hp = 50;
        flameHp.orgEntity = flame.GetComponent<UnitStatsManager>().orgEntity;
        flameHp.debrisTime = 2;
        Ranged<AITroopShoot>("ShootTroop", 30, 2, 5, bullet, new Vector2(0.8f, 1.5f));
        // Minigun troops fire the same bullet as ShootTroop, but with 2 damage and a much shorter
        // range of 0.1 to 0.2.
        var minigun = Ranged<AITroopMinigun>("MinigunTroop", 40, 2, 2, bullet, new Vector2(0.1f, 0.2f));
        minigun.pipe = Obj("Pipe", minigun.shootObj.transform, typeof(MeshRenderer));
        minigun.GetComponent<Animator>().Bind("IsAiming", minigun, "rotSpeed", 720, 0);
        // Ranged sets shootSpeed to 15, so this override to 8 has to come after it.
        Ranged<AITroopMissile>("MissileTroop", 40, 3, 8, missile, new Vector2(2, 3)).shootSpeed = 8;
        Ranged<AIDefenseMissile>("DefenseTroop", 50, 5, 8, hover.gameObject, new Vector2(2, 3)).shootSpeed = 8;
        var laser = Ranged<AITroopLaser>("LaserTroop", 40, 3, 10, beam.gameObject, new Vector2(2, 3));
        laser.shootEffect = Obj("ShootEffect", laser.shootObj.transform, typeof(ParticleSystem));
        // The pre-aim track hangs off the shoot point and starts inactive.
        laser.laserPreObj = Track("PreAim", laser.shootObj.transform).gameObject;
        laser.laserPreObj.SetActive(false);
        laser.turretSpeedMultiplier = 0.3f;
        laser.GetComponent<Animator>().Bind("IsAiming", laser.laserPreObj, null, 1, 0);
        // No projectile is passed; this troop gets a laserObj track instead.
        var track = Ranged<AITroopLaserTrack>("LaserTrackTroop", 40, 3, 5, null, new Vector2(0.2f, 0.3f));
        track.laserObj = Track("Laser", track.shootObj.transform).gameObject;
        track.turretSpeedMultiplier = 0.5f;
        // The boss fires hover missiles, with 200 hp and 20 armor; errorRadius 1 and shootSpeed 8
        // override Ranged's 0.1 and 15.
        var boss = Ranged<AITroopBossLaserTrack>("BossLaserTrack", 200, 20, 10, hover.gameObject, new Vector2(1, 2));
        boss.laserObj = Track("Laser", boss.shootObj.transform).gameObject;
        boss.turretSpeedMultiplier = 0.5f;
        boss.errorRadius = 1;
        boss.shootSpeed = 8;
    }
}
