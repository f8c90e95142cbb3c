// The prefabs the game code instantiates: buffs, weapons and their projectiles, goods, chests, a destructible
// and the enemies. Models, icons and effects are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each side's list leaves out its own side's tag, so friendly shots fly through the player and
    /// enemy shots fly through hostiles.
    /// </summary>
    static readonly string[] friendlyHits = { "Untagged", "Hostile", "Interactable" }, enemyHits = { "Untagged", "Player", "Interactable" };

    /// <summary>
    /// Four buff templates are stored on the controller. BuffKnight is built here but is not
    /// assigned to any controller field.
    /// </summary>
    static void Buffs(GameControllerScript c)
    {
        var burning = Prefab("BuffBurning", typeof(BuffBurning)).GetComponent<BuffBurning>();
        burning.lifeTime = 3;
        burning.burnPerS = 2;
        burning.burnDamage = 2;
        c.buffBurning = burning.gameObject;
        c.buffStunned = Prefab("BuffStunned", typeof(BuffStunned));
        c.buffStunned.GetComponent<BuffStunned>().lifeTime = 2;
        var poisoned = Prefab("BuffPoisoned", typeof(BuffPoisoned)).GetComponent<BuffPoisoned>();
        poisoned.lifeTime = 5;
        poisoned.poisonPerS = 1;
        poisoned.poisonDamage = 1;
        c.buffPoisoned = poisoned.gameObject;
        c.buffFrozen = Prefab("BuffFrozen", typeof(BuffFrozen));
        c.buffFrozen.GetComponent<BuffFrozen>().lifeTime = 2;
        Prefab("BuffKnight", typeof(BuffKnight)).GetComponent<BuffKnight>().lifeTime = 10;
    }

    // A projectile on its side's layer, flying without gravity; a trigger that ends on collisionTags.
    static T Projectile<T>(string name, bool friendly, float lifeTime, bool trigger = true) where T : ProjectileBasic
    {
        var go = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(T), typeof(MeshRenderer));
        go.layer = LayerMask.NameToLayer(friendly ? "Friendly Projectile" : "Enemy Projectile");
        // Trigger projectiles fly straight. A non-trigger one falls under gravity and collides as
        // a solid body; the grenade below is the only one built that way.
        go.GetComponent<Rigidbody>().useGravity = !trigger;
        var collider = go.GetComponent<SphereCollider>();
        collider.radius = 0.1f;
        collider.isTrigger = trigger;
        var p = go.GetComponent<T>();
        p.lifeTime = lifeTime;
        // deathDelayTime is set the same way for every projectile built here. Callers change only
        // the lifetime.
        p.deathDelayTime = 0.5f;
        p.collisionTags = friendly ? friendlyHits : enemyHits;
        // Only the opposing side takes damage. The wider collisionTags also let Untagged and
        // Interactable objects stop a shot without damaging them.
        p.damageTags = new[] { friendly ? "Hostile" : "Player" };
        return p;
    }

    /// <summary>
    /// An explosion prefab. It pushes Untagged and Interactable bodies and damages only Hostile
    /// units, so these explosions never hurt the player.
    /// </summary>
    static ProjectileExplosive Explosion(string name, float radius)
    {
        var ex = Prefab(name, typeof(ProjectileExplosive), typeof(MeshRenderer)).GetComponent<ProjectileExplosive>();
        ex.lifeTime = 0.5f;
        ex.deathDelayTime = 0.2f;
        ex.explosionRadius = radius;
        ex.explosionForce = 300;
        // The camera shake strength and length passed on to CameraController.Trumble.
        ex.explosionDuration = 0.03f; // one push: coins and orbs land within reach
        ex.trumbleIntensity = 0.2f;
        ex.trumbleDuration = 0.3f;
        ex.forceTags = new[] { "Untagged", "Interactable" };
        ex.damageTags = new[] { "Hostile" };
        return ex;
    }

    /// <summary>
    /// A laser has no layer or collision tags. Its side is carried by isFriendly and damageTags
    /// only.
    /// </summary>
    static T Laser<T>(string name, bool friendly, float maxLength) where T : ProjectileLaser
    {
        var laser = Prefab(name, typeof(T), typeof(MeshRenderer)).GetComponent<T>();
        laser.isFriendly = friendly;
        laser.lifeTime = 1;
        laser.deathDelayTime = 0.2f;
        laser.chargeUpTime = 0.1f;
        laser.slimOutTime = 0.2f;
        laser.maxRadius = 0.3f;
        laser.maxLength = maxLength;
        laser.damageTags = new[] { friendly ? "Hostile" : "Player" };
        return laser;
    }

    static ProjectileMissile Missile(string name, bool friendly, MissleNavTypes nav, GameObject explosion)
    {
        // Missiles are built through Projectile, so they are triggers without gravity and last 6
        // units of lifeTime.
        var missile = Projectile<ProjectileMissile>(name, friendly, 6);
        missile.navType = nav;
        missile.sleepTime = 0.3f;
        missile.accelerationRate = 4;
        missile.explosionRadius = 2;
        missile.explosionForce = 200;
        missile.explosionEffect = explosion;
        return missile;
    }

    // A carried item's pickup: the item and its grabbing on a falling body, with its model (GunEntity) and icon.
    static T Item<T>(string name, GrabbingQuality quality, int manaCost, int price, params string[] parts) where T : Item
    {
        var pickup = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(InteractableItemGrabbing), typeof(T));
        pickup.tag = "Interactable";
        pickup.GetComponent<SphereCollider>().radius = 0.3f;
        var grab = pickup.GetComponent<InteractableItemGrabbing>();
        grab.identifyingName = name;
        grab.entity = Bobbing(pickup.transform);
        grab.farDistance = 3.5f;
        grab.price = price;

        // The model is a separate prefab, named after the item plus "Model", and is handed to the
        // item as itemEntity.
        var model = Prefab(name + "Model", typeof(GunEntity));
        var gun = model.GetComponent<GunEntity>();
        gun.shootObj = Obj("Muzzle", model.transform, new Vector3(0, 0, 0.2f));
        gun.fireLight = Obj("FireLight", model.transform, new Vector3(0, 0, 0.25f), typeof(Light));
        // The fire light starts inactive and sits just ahead of the muzzle, at 0.25 against 0.2.
        gun.fireLight.SetActive(false);
        // Parts are stored in argument order, and callers index them by position. A part named
        // "Smoke" gets a particle renderer; every other part gets a mesh renderer.
        gun.obj1 = new GameObject[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            gun.obj1[i] = Obj(parts[i], model.transform, new Vector3(0, 0, 0.1f), parts[i] == "Smoke" ? typeof(ParticleSystemRenderer) : typeof(MeshRenderer));
        }

        var item = pickup.GetComponent<T>();
        item.itemName = name;
        item.quality = quality;
        item.manaCost = manaCost;
        item.itemEntity = model;
        // The icon is its own UI prefab, not a child of the pickup.
        item.itemImage = Prefab(name + "Icon", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        return item;
    }

    static T Gun<T>(string name, GrabbingQuality quality, int manaCost, int price, GameObject projectile, float shootPerS, int damage, params string[] parts) where T : ItemBasicGun
    {
        var gun = Item<T>(name, quality, manaCost, price, parts);
        gun.projectile = projectile;
        gun.shootPerS = shootPerS;
        gun.shootSpeed = 30;
        gun.damage = damage;
        // A critical hit deals double damage. For example, the pistol does 5, or 10 on a critical.
        gun.criticalDamage = damage * 2;
        gun.criticalChanceBasic = 0.05f;
        gun.forceBack = 0.02f;
        gun.forcedPos = new Vector3(0, 0, -0.1f);
        gun.itemEntity.GetComponent<GunEntity>().gunReturnSpeed = 1;
        return gun;
    }

    static void Weapons(GameControllerScript c)
    {
        // One explosion prefab is shared by the rocket, the laser beam, the grenade and the
        // missile.
        var explosion = Explosion("Explosion", 3).gameObject;
        var bullet = Projectile<ProjectileBullet>("Bullet", true, 3);
        bullet.explosionEffect = Prefab("Spark", typeof(MeshRenderer), typeof(SmallOut));
        bullet.explosionEffect.GetComponent<SmallOut>().lifeTimeRange = new Vector2(0.1f, 0.2f);
        var pellet = Projectile<ProjectileBullet>("Pellet", true, 1);
        var slug = Projectile<ProjectileBullet>("RailSlug", true, 2);
        var rocket = Projectile<ProjectileRocket>("Rocket", true, 4);
        rocket.damage = 20;
        rocket.explosionEffect = explosion;
        rocket.explosionRadius = 3;
        rocket.explosionForce = 300;
        var nuke = Projectile<ProjectileRocket>("Nuke", true, 6);
        nuke.damage = 80;
        nuke.explosionEffect = Explosion("NukeExplosion", 8).gameObject;
        nuke.explosionRadius = 8;
        nuke.explosionForce = 300;
        var target = Prefab("NukeTarget", typeof(Rigidbody), typeof(BoxCollider), typeof(ProjectileNukeTarget), typeof(MeshRenderer)).GetComponent<ProjectileNukeTarget>();
        // The nuke target uses the bullet's layer, which is the friendly projectile layer.
        target.gameObject.layer = bullet.gameObject.layer;
        target.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.05f, 0.2f);
        target.lifeTime = 8;
        target.deathDelayTime = 0.5f;
        // The launcher fires this target, not the nuke. The target holds the nuke prefab together
        // with the height, delay and speed used for it.
        target.nuke = nuke.gameObject;
        target.nukeHeight = 20;
        target.waitTime = 1;
        target.nukeSpeed = 20;
        var beam = Laser<ProjectileLaser>("LaserBeam", true, 60);
        beam.spark = Prefab("LaserSpark", typeof(MeshRenderer));
        beam.sparkCount = 4;
        beam.sparkRange = new[] { 0.1f, 0.3f };
        beam.explosionEffect = explosion;
        beam.explosionRadius = 1;
        beam.explosionForce = 100;
        var ray = Laser<ProjectileConstructionRay>("ConstructionRay", true, 30);
        var crate = Prefab("Crate", typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer));

        var pistol = Gun<ItemBasicGun>("Pistol", GrabbingQuality.Normal, 2, 20, bullet.gameObject, 4, 5);
        var shotgun = Gun<ItemShotgun>("Shotgun", GrabbingQuality.Green, 6, 30, pellet.gameObject, 1.5f, 4);
        shotgun.fragCount = 5;
        shotgun.errorRadius = 0.1f;
        shotgun.buffType = UnitStatsManager.BuffType.burning;
        var charger = Gun<ItemCharging>("ChargeGun", GrabbingQuality.Green, 8, 30, bullet.gameObject, 2, 20);
        charger.chargingDuration = 1;
        charger.buffType = UnitStatsManager.BuffType.poisonous;
        var railgun = Gun<ItemRailgun>("Railgun", GrabbingQuality.Blue, 12, 40, slug.gameObject, 1, 40, "Ball");
        railgun.chargingDuration = 1.5f;
        railgun.buffType = UnitStatsManager.BuffType.freezing;
        var laserGun = Gun<ItemLaserGun>("LaserGun", GrabbingQuality.Purple, 10, 40, beam.gameObject, 2, 15, "Sphere", "Smoke");
        laserGun.warmUpRate = 2;
        // obj1[1] is the "Smoke" part, which Item gave only a ParticleSystemRenderer. This adds
        // the particle system itself, so it depends on "Smoke" being the second part named.
        laserGun.itemEntity.GetComponent<GunEntity>().obj1[1].AddComponent<ParticleSystem>();
        var minigun = Gun<ItemMinigun>("Minigun", GrabbingQuality.Blue, 1, 40, bullet.gameObject, 12, 3, "Pipe1", "Pipe2", "Pipe3");
        minigun.warmUpRate = 1;
        minigun.rotationSpeed = 720;
        minigun.errorRadius = 0.05f;
        minigun.buffType = UnitStatsManager.BuffType.stunning;
        var nukeLauncher = Gun<ItemNuke>("NukeLauncher", GrabbingQuality.Orange, 50, 60, target.gameObject, 0.3f, 80);
        nukeLauncher.shootSpeed = 12;
        // The RPG and the builder are built with Item rather than Gun. They get none of Gun's
        // damage, critical or recoil settings, and no extra parts.
        var rpg = Item<ItemRPG>("RPG", GrabbingQuality.Purple, 0, 40);
        rpg.projectile = rocket.gameObject;
        rpg.shootSpeed = 20;
        rpg.shootPerS = 1;
        var builder = Item<ItemConstruction>("Builder", GrabbingQuality.Green, 5, 20);
        builder.constructionRay = ray.gameObject;
        builder.construction = crate;
        builder.shootPerS = 1;
        builder.shootSpeed = 1;
        // The white item list holds the pickups in this order.
        c.itemListWhite = new[] { pistol.gameObject, shotgun.gameObject, charger.gameObject, railgun.gameObject, laserGun.gameObject,
            minigun.gameObject, nukeLauncher.gameObject, rpg.gameObject, builder.gameObject };

        var line = Projectile<ProjectileLineBullet>("LineBullet", true, 3);
        line.lineObj = Projectile<ProjectileBullet>("LineSegment", true, 0.5f).gameObject;
        line.spawnPerS = 10;
        line.spawnSpeedRate = 0.2f;
        var firework = Projectile<ProjectileFireworkFrag>("Firework", true, 1);
        firework.explosionEffect = Projectile<ProjectileBullet>("FireworkSpark", true, 1).gameObject;
        firework.explosionForce = 10;
        firework.fragCount = 6;
        // Passing false makes the grenade a solid collider with gravity instead of a trigger.
        var granade = Projectile<ProjectileGranade>("Granade", true, 2, false);
        granade.damage = 15;
        granade.explosionEffect = explosion;
        granade.explosionRadius = 3;
        granade.explosionForce = 300;
        Missile("Missile", true, MissleNavTypes.Strike, explosion).damage = 10;
        var friction = Projectile<ProjectileFrictionArea>("FrictionArea", true, 5);
        friction.explosionRadius = 3;
        friction.frictionSpeed = 0.5f;
        // The friction area is kinematic, so it stays where it spawns.
        friction.GetComponent<Rigidbody>().isKinematic = true;
        var track = Prefab("LaserTrack", typeof(ProjectileLaserTrack), typeof(MeshRenderer)).GetComponent<ProjectileLaserTrack>();
        track.immortal = true;
        track.radiusRange = new Vector2(0.05f, 0.1f);
        track.maxLength = 30;
        track.hitEffect = Obj("HitEffect", track.transform, typeof(MeshRenderer));
        track.damage = 5;
        // The laser track damages Untagged objects as well as the player.
        track.damageTags = new[] { "Untagged", "Player" };
    }
}
