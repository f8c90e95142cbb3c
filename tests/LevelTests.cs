/*
 * Runs seeded levels through the host and checks the generated rooms, the minimap, an enemy room's
 * gates and waves, the shop and chest, and a trap. Rooms are found as root objects carrying
 * LevelBasicRoom or a subclass. The player is moved by setting its position directly and then
 * running frames, so every check comes after a frame advance. Enter runs its own two frames, and
 * AimFrom ends facing the target so that a following press of E reaches it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Level generation (J11) and room contents (J12), through the host.
public class LevelTests
{
    static List<T> Roots<T>() => Engine.Roots().Select(o => o.GetComponent<T>()).Where(x => x != null).ToList();

    /// <summary>
    /// Among the rooms with that name, the one nearest the world origin is taken.
    /// </summary>
    static LevelBasicRoom Room(string name) => Roots<LevelBasicRoom>().OrderBy(r => r.transform.position.magnitude).First(r => r.name == name + "(Clone)");

    // The player steps into a room, as walking through its route would bring it there.
    static void Enter(Host host, LevelBasic room)
    {
        Play.Player.transform.position = room.transform.position + Vector3.up;
        host.Frames(2);
    }

    [Fact]
    public void PortalLeadsToAGeneratedLevelWithTheCharacterAsItWas()
    {
        // The Knight picks up a spawned shotgun, walks 45 frames toward the portal, faces it again
        // and uses it under seed 5. The cross-scene object then holds level id 1 and both weapons.
        var host = Play.Knight("spawn Shotgun", "frames 20", "face Shotgun(Clone)", "frames 1", "face Shotgun(Clone)", "frames 1", "press E", "frames 2",
            "face Portal", "frames 1", "face Portal", "frames 1", "hold W", "frames 45", "release W", "face Portal", "frames 1", "face Portal", "frames 1",
            "seed 5", "press E", "frames 2");
        Assert.Equal(1, GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>().levelID);
        Assert.Equal(2, GameObject.FindWithTag("CrossScene").GetComponentsInChildren<Item>().Length);

        Play.Run(host, "frames 150");
        var rooms = Roots<LevelBasicRoom>();
        var start = Play.Controller.GetComponent<LevelStartScript>();
        Assert.True(rooms.Count >= start.roomCount);
        Assert.Single(rooms, r => r.name == "EntryRoom(Clone)");
        Assert.Single(rooms, r => r.name == "PortalRoom(Clone)");
        Assert.All(rooms, r => Assert.True(r.routeNorth || r.routeSouth || r.routeWest || r.routeEast));
        Vector3 portal = Room("PortalRoom").transform.position;
        // The portal room's Manhattan distance from the origin is bounded in steps of 36, at least
        // one step and at most roomCount − 1. A roomCount of 6 would allow 36 to 180.
        Assert.InRange(Mathf.Abs(portal.x) + Mathf.Abs(portal.z), 36, 36 * (start.roomCount - 1));

        string state = host.State();
        Assert.Contains("LevelText=\"1 - 1\"", state);
        // The character arrives at the origin with full stats and slot 1 selected.
        Assert.Contains("player: Knight(Clone) (0.00, 0.00, 0.00) HP 100/100 armor 5/5 mana 200/200", state);
        Assert.Contains("items: *1:PistolIcon 2:ShotgunIcon 3:-", state);
    }

    [Fact]
    public void RoomsShowOnTheMinimapAsThePlayerEntersThem()
    {
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        var entry = Room("EntryRoom");
        Assert.True(entry.isPlayerInside && entry.currentMiniIcon.activeSelf);
        Assert.Equal(entry.miniColorInside, entry.currentMiniIcon.GetComponent<UnityEngine.UI.Image>().color);

        // The entry room's first existing route is tried east, west, north, then south. It is
        // already shown on the minimap, with its decorations active, before the player enters it.
        // After the player enters, the entry room's icon takes the visited colour.
        var route = (entry.routeEast ?? entry.routeWest ?? entry.routeNorth ?? entry.routeSouth).GetComponent<LevelBasic>();
        Assert.True(route.currentMiniIcon.activeSelf && route.decorates.activeSelf);
        Enter(host, route);
        Assert.Equal(entry.miniColorVisit, entry.currentMiniIcon.GetComponent<UnityEngine.UI.Image>().color);

        var minimap = Play.Controller.minimap.GetComponentInParent<InterfaceMinimap>();
        Play.Run(host, "press M", "frames 1");
        Assert.Equal(minimap.mapSizes[2], minimap.transform.localScale);
        Play.Run(host, "mouse 90 0", "frames 1");
        // eulerAngles are reported within 0 to 360, so 360 is taken off the arrow's z. With a
        // camera yaw of 90, the arrow reads 270, which becomes −90.
        Assert.Equal(-Play.Controller.main_Camera.transform.rotation.eulerAngles.y, minimap.compassArrow.transform.localRotation.eulerAngles.z - 360, 1);
    }

    [Fact]
    public void EnemyRoomClosesItsGatesUntilItsWavesAreCleared()
    {
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        var room = (LevelEnemyRoom)Roots<LevelBasicRoom>().First(r => r is LevelEnemyRoom);
        Enter(host, room);
        host.Frames(30);
        Assert.True(room.gateWestColi.activeSelf && room.gateEastColi.activeSelf && room.gateNorthColi.activeSelf && room.gateSouthColi.activeSelf);
        Assert.Equal(room.gateCloseHeight, room.gateWest.transform.localScale.y);

        int waves = 0;
        // Each pass waits 60 frames for a wave, kills every living enemy with 9999 damage and
        // waits 2 frames. The cap of 5 ends the loop if the room never clears, and exactly 3
        // passes are expected.
        while (!room.isCleared && waves < 5)
        {
            host.Frames(60);
            foreach (var enemy in room.currentEnemies.Where(e => e && !e.CompareTag("Dead")))
            {
                enemy.GetComponent<UnitStatsManager>().Hurt(9999, Play.Player, enemy.transform.position);
            }
            host.Frames(2);
            waves++;
        }
        Assert.Equal(3, waves);
        // Clearing the room leaves one brown chest. Forty frames later the gates are raised, and
        // only the sides without a route keep a blocking collider.
        Assert.Single(room.colis.GetComponentsInChildren<InteractableChestBrown>());
        host.Frames(40);
        Assert.Equal(room.gateOpenHeight, room.gateWest.transform.localScale.y, 3);
        Assert.Equal(!room.routeWest, room.gateWestColi.activeSelf);
        Assert.Equal(!room.routeNorth, room.gateNorthColi.activeSelf);
    }

    [Fact]
    public void WalkingIntoAnEnemyRoomShutsItsGatesBehindThePlayer()
    {
        // Under seed 2, turning 90 and holding W for 300 frames walks the player east through the
        // west route into the enemy room at (36, 0, 0), with the west gate shut behind.
        var host = Play.Scene("Level1", "seed 2", "frames 100", "mouse 90 0", "frames 1", "hold W", "frames 300", "release W");
        var room = Roots<LevelEnemyRoom>().Single(r => r.transform.position == new Vector3(36, 0, 0));
        Assert.True(room.routeWest);
        Assert.True(room.isPlayerInside && room.gateWestColi.activeSelf);
        Assert.True(Play.Player.transform.position.x > room.gateWestColi.transform.position.x + 0.5f);

        // Against the east wall the player is still in the room, and its troops fight on.
        Play.Player.transform.position = new Vector3(room.gateEastColi.transform.position.x - 3, 0, 2);
        Play.Run(host, "hold W", "frames 40", "release W", "frames 30");
        // Walking east from 3 short of the east gate, the player is held 0.9 short of its
        // collider.
        Assert.Equal(room.gateEastColi.transform.position.x - 0.9f, Play.Player.transform.position.x, 2);
        Assert.True(room.isPlayerInside);
        Assert.Contains(room.currentEnemies, e => e.GetComponent<AIBasicTroop>().targetObj == Play.Player);
    }

    // The player stands that far from the object, toward its room's centre, and aims at it (renamed, as what the
    // player carries may bear the same name).
    static void AimFrom(Host host, InteractableBasic target, float distance)
    {
        Vector3 at = target.transform.position, centre = target.GetComponentInParent<LevelBasic>().transform.position;
        // The offset is taken in the ground plane and the player is set at y = 0, so the distance
        // is horizontal.
        Play.Player.transform.position = new Vector3(at.x, 0, at.z) + new Vector3(centre.x - at.x, 0, centre.z - at.z).normalized * distance;
        string name = target.name;
        target.name = "Aimed";
        Play.Run(host, "frames 1", "face Aimed", "frames 1", "face Aimed", "frames 1");
        target.name = name;
    }

    [Fact]
    public void ShopTablesOfferPricedGoods()
    {
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        var tables = Room("ShopRoom").colis.GetComponentsInChildren<ShopTable>();
        Assert.NotEmpty(tables);
        var stats = Play.Player.GetComponent<UnitStatsManager>();
        stats.GoldIncome(500);
        stats.BlueIncome(500);
        foreach (var table in tables)
        {
            var good = table.GetComponentsInChildren<InteractableBasic>().Single();
            Assert.True(good.isShopping);
            Assert.True(good.price > 0 || good.priceBlue > 0 || good.priceHp > 0);
            AimFrom(host, good, 3);
            Assert.Contains("identify: \"" + good.identifyingName + "\"", host.State());
            // The state shows the price text, with an empty field for any currency the good does
            // not charge.
            Assert.Contains((good.price > 0 ? good.price.ToString() : "") + "\" blue: \"" + (good.priceBlue > 0 ? good.priceBlue.ToString() : ""), host.State());
            int wealth = stats.goldCoin + stats.blueCoin + stats.maxHp;
            Play.Run(host, "press E", "frames 1");
            // Gold, blue and max HP are summed so that one equation covers all three currencies.
            // An HP price is expected to come off max HP.
            Assert.Equal(wealth - good.price - good.priceBlue - good.priceHp, stats.goldCoin + stats.blueCoin + stats.maxHp);
        }

        var chest = Room("ChestRoom").colis.GetComponentInChildren<InteractableChest>();
        AimFrom(host, chest, 2);
        Play.Run(host, "press E", "frames 40");
        Assert.True(chest.isOpened);
    }

    [Fact]
    public void TrapHurtsAUnitOncePerCycle()
    {
        var host = Play.Scene("Level1", "seed 5", "frames 100");
        Vector3 at = Play.Player.transform.position;
        Play.Run(host, "spawn Trap " + at.x + " " + at.y + " " + at.z, "frames 95");
        var stats = Play.Player.GetComponent<UnitStatsManager>();
        // The trap is spawned under the player. Ninety-five frames later the total of 105 has lost
        // 5, and after another 95 frames it has lost 5 more, one hit per cycle.
        Assert.Equal(100, stats.currentHp + stats.currentArmor);
        Play.Run(host, "frames 95");
        Assert.Equal(95, stats.currentHp + stats.currentArmor);
    }
}
