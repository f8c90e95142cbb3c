// The "Level1" scene: the level generator on the game controller, the minimap, and the room and route prefabs
// it grows the map from, with the floors, walls, decorations and enemies the rooms build.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Level1()
    {
        var c = Common();
        // When no object tagged CrossScene exists, one is made and filled from the first
        // character's initial stats at level 1; when one exists, its values are kept.
        if (!GameObject.FindWithTag("CrossScene"))
        {
            CrossScene();
            var cross = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();
            // Index 0 is the character the lobby's Knight dummy carries as characterID 0.
            var knight = c.characterList[0].GetComponent<UnitInitStats>();
            cross.levelID = 1;
            cross.maxHp = cross.currentHp = knight.maxHp;
            cross.maxArmor = cross.currentArmor = knight.maxArmor;
            cross.maxMana = cross.currrentMana = knight.maxMana;
            cross.criticalChance = knight.criticalChance;
        }
        c.unitLength = 1;
        // Rooms are 36 apart; the routes between them are 4 wide.
        c.roomDistance = 36;
        c.routeWidth = 4;
        c.wallHeight = 3;
        c.miniUnitLength = 10;
        c.minimapSize = 5;
        // Three floor plates give the floor variants.
        c.floorList = new[] { Plate("FloorLight"), Plate("FloorMedium"), Plate("FloorDark") };
        c.wallList = new[] { Wall("Wall"), Wall("WallEnd") };
        c.wallPlateList = new[] { Plate("WallPlate") };
        // The Crete heights are 1, 2 and 3; Table and Trap are registered as "ShopTable" and
        // "Trap".
        c.decorateList = new[] { Crete("Crete", 1), Crete("Crete2", 2), Crete("Crete3", 3), Table(), Trap() };
        var light = Prefab("SpawnLight", typeof(UnitSpawnLightScript), typeof(MeshRenderer)).GetComponent<UnitSpawnLightScript>();
        light.radius = 1;
        light.narrowSpeed = 1;
        light.laserHeight = 5;
        c.spawnLight = light.gameObject;
        Minimap(c);
        var begin = Obj("LevelStart", null, typeof(InterfaceUIMethods), typeof(InterfaceLevelStart)).GetComponent<InterfaceUIMethods>();
        begin.loadingDuration = 1.5f;
        begin.fadeDuration = 1;

        // The generator is added to the controller object itself, not to its own object.
        var start = c.gameObject.AddComponent<LevelStartScript>();
        // A unit box far below the level, at y -10.
        start.worldBaseColi = Box("WorldBase", null, new Vector3(0, -10, 0), Vector3.one);
        start.startFreezeTime = 0.5f;
        start.playerWaitTime = 1;
        start.startPos = new Vector3(0, 1, 0);
        start.dTableSize = 17;
        start.roomCount = 8;
        // The dictionary indexer throws KeyNotFoundException if Goods has not registered
        // "ShopChest".
        var shop = Room<LevelShopRoom>("ShopRoom");
        shop.chest = prefabs["ShopChest"];
        shop.chestRoomSize = new Vector2Int(12, 12);
        shop.edgeDistance = 2;
        shop.goodMultiplier = 2;
        var chest = Room<LevelChestRoom>("ChestRoom");
        chest.chest = prefabs["ChestWhite"];
        chest.chestRoomSize = new Vector2Int(10, 10);
        // Seven room prefabs; EntryRoom, BlueOreRoom and GoldOreRoom are plain rooms told apart
        // only by name, whose first letter Map shows.
        start.levelGenes = new[]
        {
            Room<LevelBasicRoom>("EntryRoom").gameObject, PortalRoom(), EnemyRoom(), shop.gameObject, chest.gameObject,
            Room<LevelBasicRoom>("BlueOreRoom").gameObject, Room<LevelBasicRoom>("GoldOreRoom").gameObject
        };
        // Route prefabs are built like rooms but without the inner side pairs and gate colliders.
        start.routeWEGene = Route<LevelRouteWE>("RouteWE");
        start.routeNSGene = Route<LevelRouteNS>("RouteNS");
    }

    static GameObject Plate(string name) => Prefab(name, typeof(MeshRenderer));

    /// <summary>
    /// Each wall gets a shadow child holding its own renderer.
    /// </summary>
    static GameObject Wall(string name)
    {
        var wall = Prefab(name, typeof(DecorateWall), typeof(MeshRenderer));
        wall.GetComponent<DecorateWall>().shadowShape = Obj("Shadow", wall.transform, typeof(MeshRenderer));
        return wall;
    }

    /// <summary>
    /// With the collider centred at half the height, the box spans y 0 to height: for height 3 the
    /// centre is 1.5 and the size 3.
    /// </summary>
    static GameObject Crete(string name, float height)
    {
        var crete = Prefab(name, typeof(BoxCollider), typeof(MeshRenderer), typeof(UnityEngine.AI.NavMeshObstacle));
        crete.GetComponent<BoxCollider>().center = new Vector3(0, height / 2, 0);
        crete.GetComponent<BoxCollider>().size = new Vector3(1, height, 1);
        return crete;
    }

    /// <summary>
    /// A Crete of height 1 with a ShopTable; the spawn point at 1.5 is half a unit above the top.
    /// </summary>
    static GameObject Table()
    {
        var table = Crete("ShopTable", 1);
        table.AddComponent<ShopTable>().tableSpawnObj = Obj("SpawnPoint", table.transform, new Vector3(0, 1.5f, 0));
        return table;
    }

    /// <summary>
    /// The needles hide at y -1, and the damage tags include "Hostile", so the trap hurts enemies
    /// as well as the player.
    /// </summary>
    static GameObject Trap()
    {
        var trap = Prefab("Trap", typeof(TrapNiddle));
        var needles = trap.GetComponent<TrapNiddle>();
        needles.niddle = Obj("Needles", trap.transform, typeof(MeshRenderer));
        needles.hitBox = Obj("HitBox", trap.transform, new Vector3(0, 0.5f, 0));
        needles.niddleHideHeight = -1;
        needles.damage = 5;
        needles.damageTags = new[] { "Player", "Hostile" };
        needles.sleepTime = 1;
        needles.moveTime = 0.2f;
        needles.damageTime = 0.5f;
        return trap;
    }

    /// <summary>
    /// The three map scales are 0.5, 1 and 2 on X and Y, with Z left at 1.
    /// </summary>
    static void Minimap(GameControllerScript c)
    {
        var frame = UI("Minimap", c.ingameInterface.transform, typeof(InterfaceMinimap)).GetComponent<InterfaceMinimap>();
        frame.mapSizes = new[] { new Vector3(0.5f, 0.5f, 1), Vector3.one, new Vector3(2, 2, 1) };
        // The map is a bare UI object, made only with a RectTransform.
        c.minimap = UI("Map", frame.transform);
        frame.compassArrow = UI("Compass", frame.transform, typeof(Image));
        frame.levelText = Label("LevelText", frame.transform);
    }

    // A room or route: a kinematic body whose colliders are its own, with the trigger volume "Trig" on
    // "Ignore Raycast", which the interact ray leaves out; floor and wall colliders; and the decorations.
    // Trig is 0.91 of the room: for rooms 10 to 28 wide its edge lies 0.45 to 1.26 inside the wall line, so a
    // player (radius 0.4) touching a wall (0.9 in) is inside, and one walking in has crossed the wall line
    // when the gates close, which push him in.
    static T Level<T>(string name) where T : LevelBasic
    {
        // Kinematic, so physics does not move the room.
        var go = Prefab(name, typeof(Rigidbody), typeof(T));
        go.GetComponent<Rigidbody>().isKinematic = true;
        var level = go.GetComponent<T>();
        level.trig = Obj("Trig", go.transform, typeof(BoxCollider));
        level.trig.layer = LayerMask.NameToLayer("Ignore Raycast");
        level.trig.transform.localScale = new Vector3(0.91f, 1, 0.91f);
        var trig = level.trig.GetComponent<BoxCollider>();
        trig.isTrigger = true;
        // Centre 2 and height 4 make the box span y 0 to 4 before scaling, the same height as the
        // Side boxes.
        trig.center = new Vector3(0, 2, 0);
        trig.size = new Vector3(1, 4, 1);
        // The icon is itself a prefab, registered under the room name plus "Icon".
        level.miniIcon = Prefab(name + "Icon", typeof(RectTransform), typeof(Image));
        level.colis = Obj("Colis", go.transform);
        level.decorates = Obj("Decorates", go.transform);
        // Decorations start inactive.
        level.decorates.SetActive(false);
        // A unit box centred at -0.5, so its top is at y 0; BaseFloor lies another half unit
        // below.
        level.coliFloor = Box("ColiFloor", level.colis.transform, new Vector3(0, -0.5f, 0), Vector3.one);
        level.baseFloor = Obj("BaseFloor", go.transform, new Vector3(0, -1, 0), typeof(MeshRenderer));
        // Every side box is made at the origin.
        level.coliWest = Side("ColiWest", level.colis.transform);
        level.coliEast = Side("ColiEast", level.colis.transform);
        level.coliNorth = Side("ColiNorth", level.colis.transform);
        level.coliSouth = Side("ColiSouth", level.colis.transform);
        return level;
    }

    /// <summary>
    /// A unit-wide, 4-high box under the given parent.
    /// </summary>
    static GameObject Side(string name, Transform parent) => Box(name, parent, Vector3.zero, new Vector3(1, 4, 1));

    /// <summary>
    /// Adds a second ring of side colliders and a collider for each of the four gates to the Level
    /// base.
    /// </summary>
    static T Room<T>(string name) where T : LevelBasicRoom
    {
        var room = Level<T>(name);
        var colis = room.colis.transform;
        room.coliWest2 = Side("ColiWest2", colis);
        room.coliEast2 = Side("ColiEast2", colis);
        room.coliNorth2 = Side("ColiNorth2", colis);
        room.coliSouth2 = Side("ColiSouth2", colis);
        room.gateWestColi = Side("GateWestColi", colis);
        room.gateEastColi = Side("GateEastColi", colis);
        room.gateNorthColi = Side("GateNorthColi", colis);
        room.gateSouthColi = Side("GateSouthColi", colis);
        return room;
    }

    static GameObject Route<T>(string name) where T : LevelBasic => Level<T>(name).gameObject;

    static GameObject PortalRoom()
    {
        var room = Room<LevelBasicRoom>("PortalRoom");
        // The portal is a child of colis; setting tag through the component sets it on the
        // portal's GameObject.
        var portal = Box("Portal", room.colis.transform, new Vector3(0, 1, 0), new Vector3(1, 2, 1)).AddComponent<InteractablePortal>();
        portal.tag = "Interactable";
        portal.identifyingName = "Portal";
        portal.farDistance = 3;
        return room.gameObject;
    }

    /// <summary>
    /// An enemy room whose four gate meshes sit under colis beside the gate colliders that Room
    /// made.
    /// </summary>
    static GameObject EnemyRoom()
    {
        var room = Room<LevelEnemyRoom>("EnemyRoom");
        var colis = room.colis.transform;
        room.gateWest = Obj("GateWest", colis, typeof(MeshRenderer));
        room.gateEast = Obj("GateEast", colis, typeof(MeshRenderer));
        room.gateNorth = Obj("GateNorth", colis, typeof(MeshRenderer));
        room.gateSouth = Obj("GateSouth", colis, typeof(MeshRenderer));
        // Gates run between 0.01 and 3 high, the wall height Level1 sets.
        room.gateOpenHeight = 0.01f;
        room.gateCloseHeight = 3;
        room.gateCloseTime = 0.5f;
        room.waveCount = 3;
        // Five difficulty tiers, each a list of enemy prefab names.
        string[][] levels =
        {
            new[] { "MeleeTroop", "ShootTroop" },
            new[] { "MeleeTroop", "ShootTroop", "FlameTroop", "MinigunTroop", "MissileTroop" },
            new[] { "FlameTroop", "MinigunTroop", "MissileTroop", "DefenseTroop", "LaserTroop", "LaserTrackTroop" },
            new[] { "MissileTroop", "DefenseTroop", "LaserTroop", "LaserTrackTroop", "BossLaserTrack" },
            new[] { "DefenseTroop", "LaserTroop", "LaserTrackTroop", "BossLaserTrack" }
        };
        // Each name gets a rate of 1, so every enemy in a tier weighs the same; the first tier,
        // for example, is MeleeTroop and ShootTroop at 1 each. prefabs[n] throws if Enemies has
        // not run.
        room.difficulties = levels.Select(names => new LevelEnemyRoom.DifficultyCard
        {
            enemies = names.Select(n => prefabs[n]).ToArray(),
            enemyRates = names.Select(n => 1f).ToArray()
        }).ToArray();
        return room.gameObject;
    }

    // The generated rooms and routes by grid position: E entry, P portal, X enemy, S shop, C chest, B/G ore rooms.
    public static string Map()
    {
        // Keyed by grid cell; a later level at the same cell replaces the earlier mark.
        var cells = new System.Collections.Generic.Dictionary<(int, int), char>();
        foreach (var level in Engine.Roots().Select(o => o.GetComponent<LevelBasic>()).Where(l => l != null))
        {
            // Maps miniLocalPos to a grid index with round(v * 2 - 1): (0.5, 1.5) gives (0, 2).
            var at = ((int)System.Math.Round(level.miniLocalPos.x * 2 - 1), (int)System.Math.Round(level.miniLocalPos.y * 2 - 1));
            // Routes become '-' or '|' and enemy rooms 'X'; every other level shows the first
            // letter of its name, so EntryRoom gives 'E' and GoldOreRoom 'G'.
            cells[at] = level is LevelRouteWE ? '-' : level is LevelRouteNS ? '|' : level is LevelEnemyRoom ? 'X' : level.name[0];
        }
        // A scene with no LevelBasic among its roots returns this message instead of an empty map.
        if (cells.Count == 0) return "no level map in this scene";
        // The grid is drawn only over the bounding box of the cells that are present.
        int minX = cells.Keys.Min(k => k.Item1), maxX = cells.Keys.Max(k => k.Item1), minY = cells.Keys.Min(k => k.Item2), maxY = cells.Keys.Max(k => k.Item2);
        var map = new StringBuilder();
        // Rows run from the highest y down, so north is the top line.
        for (int y = maxY; y >= minY; y--)
        {
            // Cells with no level become spaces.
            for (int x = minX; x <= maxX; x++) map.Append(cells.TryGetValue((x, y), out char mark) ? mark : ' ');
            map.AppendLine();
        }
        // TrimEnd drops the last line break and any trailing spaces of the last row.
        return map.ToString().TrimEnd();
    }
}
