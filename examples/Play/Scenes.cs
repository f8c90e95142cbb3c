// The parts every scene shares, built in code as a Unity scene would hold them: the game controller,
// the camera stick and main camera, the canvases, the characters and the prefabs the game code instantiates.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    // The scenes by name, and the physics settings of the project: casts hit triggers only when asked, and
    // a side's projectiles pass through that side and through the trigger volumes of rooms and pickups.
    public static readonly string[] names = { "Lobby", "Level1", "City" };

    public static void Register()
    {
        // Each name is tied to its builder here, so the order of names must match: names[0] builds
        // Lobby, names[1] Level1 and names[2] City.
        SceneManager.Register(names[0], Lobby);
        SceneManager.Register(names[1], Level1);
        SceneManager.Register(names[2], City);
        Physics.queriesHitTriggers = false;
        // The players' "TPP Only" layer and the enemies' "Enemy Layer" are the ones each side's
        // projectiles skip.
        int friendly = LayerMask.NameToLayer("Friendly Projectile"), enemy = LayerMask.NameToLayer("Enemy Projectile");
        int volumes = LayerMask.NameToLayer("Ignore Raycast");
        // Friendly projectiles ignore the player layer set in Character, each other, and the
        // Ignore Raycast layer that Pickup gives its magnet triggers. The next line does the same
        // for enemy projectiles with the enemy layer.
        foreach (var layer in new[] { LayerMask.NameToLayer("TPP Only"), friendly, volumes }) Physics.IgnoreLayerCollision(friendly, layer);
        foreach (var layer in new[] { LayerMask.NameToLayer("Enemy Layer"), enemy, volumes }) Physics.IgnoreLayerCollision(enemy, layer);
    }

    /// <summary>
    /// Builds the objects every scene shares and returns the controller with its references filled.
    /// Order counts: the character list at the end reads c.itemListWhite[0] and
    /// prefabs["BuffKnight"], so the calls that fill those must come before it.
    /// </summary>
    static GameControllerScript Common()
    {
        // Clearing first keeps a lookup such as prefabs["BuffKnight"] from finding an entry left
        // by an earlier call.
        prefabs.Clear();
        var gc = Obj("GameController", null, typeof(GameControllerScript), typeof(CustomMethods));
        gc.tag = "GameController";
        gc.GetComponent<CustomMethods>().intPointCount = 3;
        var c = gc.GetComponent<GameControllerScript>();
        c.bgmRoom = new AudioClip { name = "bgmRoom" };
        c.bgmLevel1 = new AudioClip { name = "bgmLevel1" };
        c.viewDistance = 20;

        var stick = Obj("CameraStick", null, typeof(CameraController));
        stick.tag = "CameraStick";
        // The main camera is a child of the stick, so it moves with it. The offsets and angles
        // below go on the stick's CameraController, not on the camera.
        var cam = Obj("Main Camera", stick.transform, typeof(Camera), typeof(AudioSource));
        cam.tag = "MainCamera";
        var camera = stick.GetComponent<CameraController>();
        camera.mainCamera = cam;
        camera.backDistance = 0.2f;
        camera.camOffset = new Vector3(0.5f, 0.3f, -3);
        camera.camEulerAngle = new Vector3(10, 0, 0);
        camera.camAimingOffset = new Vector3(0.6f, 0.2f, -1.5f);
        camera.camAimingEulerAngle = new Vector3(5, 0, 0);
        c.cameraStick = stick;
        c.main_Camera = cam.GetComponent<Camera>();

        Canvases(c);
        Effects(c);
        Drops(c);
        Buffs(c);
        Weapons(c);
        Goods(c);
        Enemies();
        Spawnables(c);
        // Both characters get the first white item as their weapon and the BuffKnight prefab for
        // their skill. They differ in id, stats and critical chance.
        c.characterList = new[]
        {
            Character("Knight", 0, 100, 5, 200, 0.1f, c.itemListWhite[0], prefabs["BuffKnight"]),
            Character("Ranger", 1, 80, 3, 300, 0.2f, c.itemListWhite[0], prefabs["BuffKnight"])
        };
        return c;
    }

    /// <summary>
    /// Makes a UI object with the given components, adds a Canvas and sets it active or inactive.
    /// It returns the GameObject, so callers fetch the component type they passed in.
    /// </summary>
    static GameObject Canvas(string name, bool active, params System.Type[] types)
    {
        var canvas = UI(name, null, types);
        Add<Canvas>(canvas);
        canvas.SetActive(active);
        return canvas;
    }

    static void Canvases(GameControllerScript c)
    {
        // The in-game canvas gets no extra component here; Menus later adds InterfaceIngame to it.
        var ingame = Canvas("IngameCanvas", true).transform;
        c.ingameInterface = ingame.GetComponent<Canvas>();

        var items = UI("ItemBox", ingame, typeof(ItemBoxScript)).GetComponent<ItemBoxScript>();
        var slot = Prefab("ItemSlot", typeof(RectTransform), typeof(Image), typeof(ItemSlotScript));
        // The slot prefab's script points at the prefab's own Image. When the prefab is
        // instantiated, this reference is remapped to the copy's Image, as references inside a
        // copied hierarchy are.
        slot.GetComponent<ItemSlotScript>().slot = slot.GetComponent<Image>();
        items.itemSlot = slot;
        items.itemIdentifierBG = UI("ItemNameBG", items.transform, typeof(Image)).GetComponent<Image>();
        items.itemIdentifyingText = Label("ItemName", items.transform);
        items.slotCount = 10;
        c.itemBox = items.gameObject;

        var stats = UI("StatsBox", ingame, typeof(StatsBoxScript)).GetComponent<StatsBoxScript>();
        stats.hpBar = Bar("HpBar", stats.transform, 0).gameObject;
        stats.armorBar = Bar("ArmorBar", stats.transform, 0).gameObject;
        stats.manaBar = Bar("ManaBar", stats.transform, 0).gameObject;
        stats.goldText = Label("Gold", stats.transform, "0");
        stats.blueText = Label("Blue", stats.transform, "0");
        stats.manaCostText = Label("ManaCost", stats.transform, "0");
        c.statsBox = stats.gameObject;

        var skill = UI("SkillBox", ingame, typeof(SkillBoxScript)).GetComponent<SkillBoxScript>();
        skill.skillBar = Bar("SkillBar", skill.transform, 0).gameObject;
        skill.skillImage = UI("SkillReady", skill.transform, typeof(Image));
        skill.skillNameText = Label("SkillName", skill.transform);
        skill.skillMultiText = Label("SkillKnights", skill.transform);
        c.skillBox = skill.gameObject;

        c.identityfingText = Label("IdentifyText", ingame).gameObject;
        c.costText = Label("PriceText", ingame).gameObject;
        c.costBlueText = Label("PriceBlueText", ingame).gameObject;
        c.costHpText = Label("PriceHpText", ingame).gameObject;
        c.cursorPhysical = UI("Cursor", ingame, typeof(Image), typeof(WorldUI));
        c.cursorPhysical.SetActive(false);

        var switching = Canvas("SwitchingCanvas", false, typeof(InterfaceSwitchingCanvas)).GetComponent<InterfaceSwitchingCanvas>();
        switching.darkBG = UI("Dark", switching.transform, typeof(Image)).GetComponent<Image>();
        switching.loadingText = Label("Loading", switching.transform);
        switching.tipText = Label("Tip", switching.transform);
        switching.loadingString = "Loading...";
        switching.loadingEndString = "Ready";
        switching.tipStrings = new[] { "Hold the left mouse button to fire.", "Press Q to call the knights.", "Press E to pick things up." };
        c.switchingCanvas = switching.GetComponent<Canvas>();

        // Menus comes last because its first step adds InterfaceIngame to c.ingameInterface, which
        // is set at the top of this method.
        Menus(c);
    }

    // The effects and buff icons a unit shows: blank placeholders for art.
    static void Effects(GameControllerScript c)
    {
        c.shieldEffect = Prefab("ShieldEffect", typeof(MeshRenderer));
        c.burningEffect = Prefab("BurningEffect", typeof(MeshRenderer));
        c.poisonedEffect = Prefab("PoisonedEffect", typeof(MeshRenderer));
        c.frozenEffect = Prefab("FrozenEffect", typeof(MeshRenderer));
        c.knightEffect = Prefab("KnightEffect", typeof(MeshRenderer));
        c.burningUI = Prefab("BurningIcon", typeof(RectTransform), typeof(Image), typeof(WorldUI));
        c.stunnedUI = Prefab("StunnedIcon", typeof(RectTransform), typeof(Image), typeof(WorldUI));
        c.poisonedUI = Prefab("PoisonedIcon", typeof(RectTransform), typeof(Image), typeof(WorldUI));
    }

    // What units drop: gold coins and mana orbs that fly to a player inside their trigger, and damage numbers.
    static void Drops(GameControllerScript c)
    {
        // Coin and orb share the same pickup shape and pull settings. They differ only in what
        // they give: 5 money or 10 mana points.
        var coin = Pickup<InteractableGoldCoin>("GoldCoin");
        coin.money = 5;
        coin.grabDistance = 1.2f;
        coin.trackForce = 40;
        c.goldCoin = coin.gameObject;
        var orb = Pickup<InteractableManaOrb>("ManaOrb");
        orb.manaRegePoint = 10;
        orb.grabDistance = 1.2f;
        orb.trackForce = 40;
        c.manaOrb = orb.gameObject;

        var damage = Prefab("DamageText", typeof(RectTransform), typeof(DamageTextScript), typeof(SmallOut), typeof(WorldUI));
        var script = damage.GetComponent<DamageTextScript>();
        script.text1 = UI("Number", damage.transform, typeof(Text), typeof(Outline)).GetComponent<Text>();
        script.damageScale = 0.5f;
        script.maxFontScale = 40;
        var fade = damage.GetComponent<SmallOut>();
        fade.lifeTimeRange = new Vector2(0.5f, 1);
        fade.scaleTime = 0.3f;
        c.damageText = damage;
    }

    /// <summary>
    /// Builds a pickup prefab with two colliders: a small solid sphere of radius 0.15 beside the
    /// Rigidbody, and a child trigger sphere of radius 4. The child sits on Ignore Raycast, so
    /// projectiles pass through it (see Register), and with queriesHitTriggers off, casts skip it
    /// too.
    /// </summary>
    static T Pickup<T>(string name) where T : InteractableBasic
    {
        var pickup = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(T), typeof(MeshRenderer));
        pickup.GetComponent<SphereCollider>().radius = 0.15f;
        var magnet = Obj("Magnet", pickup.transform, typeof(SphereCollider));
        magnet.layer = LayerMask.NameToLayer("Ignore Raycast");
        magnet.GetComponent<SphereCollider>().radius = 4;
        magnet.GetComponent<SphereCollider>().isTrigger = true;
        return pickup.GetComponent<T>();
    }

    static void CrossScene()
    {
        Obj("CrossScene", null, typeof(CrossSceneScript)).tag = "CrossScene";
    }

    // A playable character: tag Player on the "TPP Only" layer, with the components a character carries.
    static GameObject Character(string name, int id, int hp, int armor, int mana, float crit, GameObject weapon, GameObject knights)
    {
        var p = Prefab(name, typeof(CharacterController), typeof(UnitStatsManager), typeof(UnitInitStats), typeof(PlayerInputManager),
            typeof(PlayerInteractController), typeof(PlayerItemController), typeof(PlayerSkillController), typeof(Player_Controller2),
            typeof(Player_MovementCC2), typeof(AITargetOffset), typeof(UnitEliminateController));
        p.tag = "Player";
        // This is the layer friendly projectiles ignore in Register, so a player's own shots pass
        // through players.
        p.layer = LayerMask.NameToLayer("TPP Only");
        var body = p.GetComponent<CharacterController>();
        // A centre of 0.9 with a height of 1.8 puts the capsule from y 0 at the feet up to y 1.8.
        body.center = new Vector3(0, 0.9f, 0);
        body.height = 1.8f;
        body.radius = 0.4f;

        var stats = p.GetComponent<UnitStatsManager>();
        stats.playerID = id;
        stats.armorRegePerS = 1;
        stats.armorRegeCd = 3;
        stats.effectScale = Vector3.one;
        stats.effectUIOffsetY = 2;
        (stats.orgEntity, stats.fragment) = Breakable(p.transform);
        stats.debrisTime = 3;

        var init = p.GetComponent<UnitInitStats>();
        init.characterName = name;
        init.maxHp = hp;
        init.maxArmor = armor;
        init.maxMana = mana;
        init.criticalChance = crit;
        init.initWeapon = weapon;

        var control = p.GetComponent<Player_Controller2>();
        control.mouseSensitivity = 1;
        // The camera centre at 1.6 sits near the top of the 1.8 capsule. The weapon slot is set
        // 0.3 off in x and z at height 1.2.
        control.cameraCenterObj = Obj("CameraCenter", p.transform, new Vector3(0, 1.6f, 0));
        control.weaponSlot = Obj("WeaponSlot", p.transform, new Vector3(0.3f, 1.2f, 0.3f));

        // The hand: items in use are held in the weapon slot, which tilts with the camera.
        var items = p.GetComponent<PlayerItemController>();
        items.owner = control.weaponSlot;
        items.itemCount = 10;
        items.itemThrowSpeed = 3;
        var move = p.GetComponent<Player_MovementCC2>();
        move.moveSpeed = 5;
        move.jumpPower = 5;
        move.coliForce = 20;
        // The target point at height 1 is about the middle of the body.
        p.GetComponent<AITargetOffset>().tagretPositionObj = Obj("TargetPoint", p.transform, new Vector3(0, 1, 0));
        // The skill lives on its own child object. Its buffKnight is the prefab passed as knights,
        // which is BuffKnight for both characters.
        var skill = Obj("Skill", p.transform, typeof(SkillKnight)).GetComponent<SkillKnight>();
        skill.skillName = "Knights";
        skill.cd = 20;
        skill.buffKnight = knights;
        return p;
    }
}
