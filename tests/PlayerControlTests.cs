/*
 * Drives the player through the host after the Knight setup or a seeded Level1. It covers walking
 * along the camera's direction and stopping at walls, jumping only from the ground, mouse look and
 * aiming, and the item bar's pick-up, switch, throw and bin. It also covers the Knight skill and
 * its cooldown, the camera avoiding walls and shaking, and pushing bodies. Most checks read the
 * HUD text from State(); others read transforms and components directly. Flat projects directions
 * onto the ground so that angles ignore camera pitch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Moving, looking and aiming (J2), the inventory (J3) and the skill (J8), through the host.
public class PlayerControlTests
{
    /// <summary>
    /// Drops y and renormalises; a vector pointing straight up or down becomes zero.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z).normalized;

    [Fact]
    public void WalksAlongTheCameraUntilAWallStopsIt()
    {
        var host = Play.Knight();
        Transform player = Play.Player.transform;
        // The camera's flattened forward is the direction W is expected to walk.
        Vector3 start = player.position, forward = Flat(Play.Controller.main_Camera.transform.forward);

        // Ten frames of W, then a release and one frame, move the player 1 unit, within a degree
        // of the camera's flattened forward.
        Play.Run(host, "hold W", "frames 10", "release W", "frames 1");
        Vector3 moved = player.position - start;
        Assert.Equal(1, moved.magnitude, 2);
        Assert.True(Vector3.Angle(moved, forward) < 1);

        // Six hundred frames of W reach a wall; ten more frames held must not move the player at
        // all, and the stop point sits 19.1 from the origin on x or z.
        Play.Run(host, "hold W", "frames 600");
        Vector3 stopped = player.position;
        Play.Run(host, "frames 10", "release W");
        Assert.Equal(stopped.ToString(), player.position.ToString());
        Assert.Equal(19.1f, Mathf.Max(Mathf.Abs(stopped.x), Mathf.Abs(stopped.z)), 2);
    }

    [Fact]
    public void JumpsOnlyFromTheGround()
    {
        var host = Play.Knight("press Space", "frames 15");
        Transform player = Play.Player.transform;
        Assert.True(player.position.y > 0.5f);

        // Space is pressed mid-air; the peak still stays between 1.1 and 1.3 and the player lands
        // at 0, so no second jump was added.
        Play.Run(host, "press Space");
        float top = 0;
        for (int i = 0; i < 60; i++)
        {
            host.Frames(1);
            top = Mathf.Max(top, player.position.y);
        }
        Assert.InRange(top, 1.1f, 1.3f);
        Assert.Equal(0, player.position.y, 2);

        // Once the player is back on the ground, a new press jumps again.
        Play.Run(host, "press Space", "frames 15");
        Assert.True(player.position.y > 0.5f);
    }

    [Fact]
    public void MouseTurnsTheCameraAndRightMouseAims()
    {
        var host = Play.Knight();
        var controller = Play.Controller;
        var cameraController = controller.cameraStick.GetComponent<CameraController>();
        Transform stick = controller.cameraStick.transform, camera = controller.main_Camera.transform;
        float yaw = stick.rotation.eulerAngles.y;

        // A mouse move of 30 on x turns the stick's yaw by 30 degrees, wrapped at 360; three moves
        // of -40 on y leave the pitch at 50 degrees.
        Play.Run(host, "mouse 30 -40", "frames 1");
        Assert.Equal((yaw + 30) % 360, stick.rotation.eulerAngles.y, 1);
        Play.Run(host, "mouse 0 -40", "frames 1", "mouse 0 -40", "frames 1");
        Assert.Equal(50, stick.rotation.eulerAngles.x, 1);
        Play.Run(host, "mouse 0 40", "frames 1");

        // Aiming while walking for 60 frames moves the camera to camAimingOffset, culls the TPP
        // Only layer and turns the body within 5 degrees of the camera; 10 aimed frames then cover
        // 0.67 units, against 1 unit unaimed.
        Play.Run(host, "hold Mouse1", "hold W", "frames 60");
        Assert.Equal(cameraController.camAimingOffset, camera.localPosition);
        Assert.Equal(~(1 << LayerMask.NameToLayer("TPP Only")), controller.main_Camera.cullingMask);
        Assert.True(Vector3.Angle(Flat(Play.Player.transform.forward), Flat(camera.forward)) < 5);
        Vector3 before = Play.Player.transform.position;
        Play.Run(host, "frames 10");
        Assert.Equal(0.67f, (Play.Player.transform.position - before).magnitude, 2);

        // Releasing aim restores camOffset within one frame and culls FPP Only instead.
        Play.Run(host, "release Mouse1", "release W", "frames 1");
        Assert.Equal(cameraController.camOffset, camera.localPosition);
        Assert.Equal(~(1 << LayerMask.NameToLayer("FPP Only")), controller.main_Camera.cullingMask);
    }

    [Fact]
    public void PicksUpSwitchesThrowsAndBinsItems()
    {
        var host = Play.Knight("spawn Shotgun", "frames 30", "face Shotgun(Clone)", "frames 1", "face Shotgun(Clone)", "frames 1");
        Assert.Contains("identify: \"Shotgun\"", host.State());
        Assert.Equal(Color.green, Play.Controller.identityfingText.GetComponent<UnityEngine.UI.Text>().color);

        // E puts the shotgun into slot 2 and selects it, marked by *, next to the pistol in slot
        // 1; the HUD also shows its name and a mana cost of 6.
        Play.Run(host, "press E", "frames 2");
        Assert.Contains("items: 1:PistolIcon *2:ShotgunIcon 3:- ", host.State());
        Assert.Contains("| Shotgun", host.State());
        Assert.Contains("mana cost 6", host.State());

        // Alpha1 selects the pistol and G throws it: slot 1 empties, and the pistol becomes a root
        // object with its entity shown.
        Play.Run(host, "press Alpha1", "frames 1", "press G", "frames 40");
        Assert.Contains("items: *1:- 2:ShotgunIcon 3:- ", host.State());
        var thrown = Engine.Find("Pistol(Clone)");
        Assert.Null(thrown.transform.parent);
        Assert.True(thrown.GetComponent<InteractableItemGrabbing>().entity.activeSelf);

        // GetComponentsInChildren includes the slot's own transform, so one result means the slot
        // has no icon child and two means it has one.
        var slot = Play.Controller.itemBox.GetComponentsInChildren<ItemSlotScript>()[0].slot.transform;
        Assert.Single(slot.GetComponentsInChildren<Transform>());

        // Picking the thrown pistol back up fills slot 1 again rather than slot 3.
        Play.Run(host, "face Pistol(Clone)", "frames 1", "face Pistol(Clone)", "frames 1", "press E", "frames 2");
        Assert.Contains("items: *1:PistolIcon 2:ShotgunIcon 3:- ", host.State());
        Assert.Equal(2, slot.GetComponentsInChildren<Transform>().Length);

        Play.Run(host, "face TrashBin", "frames 1", "face TrashBin", "frames 1");
        Assert.Contains("identify: \"Trash bin\"", host.State());
        // After 25 frames of W, the bin is faced again and E empties the selected slot 1; the
        // pistol object then no longer exists.
        Play.Run(host, "hold W", "frames 25", "release W", "face TrashBin", "frames 1", "face TrashBin", "frames 1", "press E", "frames 2");
        Assert.Contains("items: *1:- 2:ShotgunIcon 3:- ", host.State());
        Assert.Null(Engine.Find("Pistol(Clone)"));
    }

    [Fact]
    public void SkillCallsTheKnightsThenCoolsDown()
    {
        // Q casts the Knight skill: one BuffKnight appears under the player, shootFrequency
        // becomes 2, and a 20-second cooldown has just started with one knight.
        var host = Play.Knight("press Q", "frames 2");
        var stats = Play.Player.GetComponent<UnitStatsManager>();
        Assert.Single(Play.Player.GetComponentsInChildren<BuffKnight>());
        Assert.Equal(2, stats.shootFrequency);
        Assert.Matches("skill: Knights cd 0.0\\d+/20 knights 1", host.State());

        // A second Q 100 frames later is refused by the cooldown, so there is still one buff; 400
        // frames on, the buff has ended and shootFrequency is back to 1.
        Play.Run(host, "frames 100", "press Q", "frames 2");
        Assert.Single(Play.Player.GetComponentsInChildren<BuffKnight>());

        Play.Run(host, "frames 400");
        Assert.Empty(Play.Player.GetComponentsInChildren<BuffKnight>());
        Assert.Equal(1, stats.shootFrequency);
    }

    [Fact]
    public void KillingAHostileTakesFiveSecondsOffTheSkill()
    {
        // The skill is cast first so its cooldown is running when the kill lands.
        var host = Play.Scene("Level1", "seed 5", "frames 100", "press Q", "frames 1");
        var skill = Play.Player.GetComponentInChildren<SkillKnight>();
        var room = Engine.Roots().Select(o => o.GetComponent<LevelEnemyRoom>()).First(r => r != null);
        Play.Player.transform.position = room.transform.position + Vector3.up;
        host.Frames(60);
        float before = skill.tickCD;
        var enemy = room.currentEnemies.First();
        // The 9999 damage kills at once, and tickCD is read with no frame in between, so the
        // 5-second drop comes from the kill and not from the cooldown ticking.
        enemy.GetComponent<UnitStatsManager>().Hurt(9999, Play.Player, enemy.transform.position);
        Assert.Equal(before - 5, skill.tickCD, 3);
        Assert.Equal("Dead", enemy.tag);
    }

    [Fact]
    public void FullInventoryThrowsTheCurrentItemFirst()
    {
        var host = Play.Knight();
        for (int i = 0; i < 10; i++)
        {
            // Prefabs are instantiated and passed to Interact directly rather than through spawn
            // commands, so all ten pickups happen with no frame between them.
            var item = Object.Instantiate(Scenes.prefabs[i < 9 ? "Shotgun" : "Railgun"]).GetComponent<InteractableItemGrabbing>();
            item.Interact(Play.Player, InteractTypes.E);
        }
        Play.Run(host, "frames 1");
        // Afterwards slots 1 and 2 still hold the pistol and a shotgun, the railgun sits selected
        // in slot 0, and exactly one shotgun lies loose with its entity shown; the player keeps 10
        // Item children.
        Assert.Contains("items: 1:PistolIcon 2:ShotgunIcon", host.State());
        Assert.Contains("*0:RailgunIcon | Railgun", host.State());
        var thrown = Engine.Roots().Single(o => o.name == "Shotgun(Clone)");
        Assert.True(thrown.GetComponent<InteractableItemGrabbing>().entity.activeSelf);
        Assert.Equal(10, Play.Player.GetComponentsInChildren<Item>().Length);
        Assert.Contains(Play.Player.GetComponentsInChildren<Item>(), i => i is ItemRailgun);
    }

    [Fact]
    public void CameraStaysInFrontOfWallsAndShakesOnExplosions()
    {
        // After backing up for 400 frames, the camera is pulled in along camOffset's direction,
        // more than 0.1 shorter and within a degree of it.
        var host = Play.Knight("hold S", "frames 400", "release S", "frames 2");
        var cameraController = Play.Controller.cameraStick.GetComponent<CameraController>();
        Vector3 camera = Play.Controller.main_Camera.transform.localPosition;
        Assert.True(camera.magnitude < cameraController.camOffset.magnitude - 0.1f);
        Assert.Equal(0, Vector3.Angle(camera, cameraController.camOffset), 1);

        Vector3 at = Play.Player.transform.position;
        // The crate spawns 1 unit ahead at height 9 and the explosion above the player at height
        // 10; the crate moving faster than 1 after one frame shows the blast reached it.
        Play.Run(host, "spawn Crate " + at.x + " 9 " + (at.z + 1), "spawn Explosion " + at.x + " 10 " + at.z, "frames 1");
        Assert.True(Engine.Find("Crate(Clone)").GetComponent<Rigidbody>().velocity.magnitude > 1);
        // ToList forces the ten frames to run in order while the positions are collected; the
        // camera must leave its rest position in one of them and be back there 20 frames later.
        var shaken = Enumerable.Range(0, 10).Select(_ => { host.Frames(1); return Play.Controller.main_Camera.transform.localPosition; }).ToList();
        Assert.Contains(shaken, p => p != camera);
        Play.Run(host, "frames 20");
        Assert.Equal(camera, Play.Controller.main_Camera.transform.localPosition);
    }

    [Fact]
    public void WalkingIntoABodyPushesIt()
    {
        var host = Play.Knight("face Floor", "frames 1");
        Transform player = Play.Player.transform;
        // The camera faces the floor, so its forward is flattened before the crate is placed 2
        // units ahead on the ground plane.
        Vector3 ahead = player.position + Flat(Play.Controller.main_Camera.transform.forward) * 2;
        Play.Run(host, "spawn Crate " + ahead.x + " 0.5 " + ahead.z, "frames 20");
        var crate = Engine.Find("Crate(Clone)").transform;
        Vector3 before = crate.position;
        // Forty frames of W must move the crate more than 0.5 units.
        Play.Run(host, "hold W", "frames 40", "release W");
        Assert.True(Vector3.Distance(before, crate.position) > 0.5f);
    }
}
