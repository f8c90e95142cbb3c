/*
 * Runs scenes frame by frame through Play and checks each ambient prop by its state at set frame
 * counts, so every expected value belongs to its frame count. Each fact starts its own scene and
 * finds objects by name through Engine. Facts that end on Assert.False of a Unity object pass once
 * that object has been destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Ambient behaviours (J16) where the scenes show them, and the spawnable effects.
public class AmbientTests
{
    [Fact]
    public void TvScreenFlashes()
    {
        var host = Play.Scene("Lobby");
        var screen = Engine.Find("ScreenFlash").GetComponent<CircleFlash>().flashObj;
        // The screen is off, on 25 frames later, and off again 25 frames after that, so each phase
        // of the flash lasts 25 frames.
        Assert.False(screen.activeSelf);
        Play.Run(host, "frames 25");
        Assert.True(screen.activeSelf);
        Play.Run(host, "frames 25");
        Assert.False(screen.activeSelf);
    }

    [Fact]
    public void PickupBobsBetweenItsHeights()
    {
        var host = Play.Scene("Lobby", "spawn Pistol 10 0.3 10", "frames 1");
        var entity = Engine.Find("Pistol(Clone)").GetComponent<InteractableItemGrabbing>().entity.transform;
        // With an int third argument, xUnit compares to that many decimal places, so 0 passes for
        // any height that rounds to 0.0. The pickup rises to 0.3 in 50 frames, is halfway down at
        // 0.15 after 25 more, and is back near 0 after another 25.
        Assert.Equal(0, entity.localPosition.y, 1);
        Play.Run(host, "frames 50");
        Assert.Equal(0.3f, entity.localPosition.y, 1);
        Play.Run(host, "frames 25");
        Assert.Equal(0.15f, entity.localPosition.y, 0.02f);
        Play.Run(host, "frames 25");
        Assert.Equal(0, entity.localPosition.y, 1);
    }

    [Fact]
    public void PortalGlowsAndHidesBeyondTheViewDistance()
    {
        var host = Play.Knight();
        var glow = Engine.Find("PortalGlow").GetComponent<Light>();
        Play.Run(host, "frames 25");
        Assert.InRange(glow.range, 1, 5);
        Play.Run(host, "frames 75");
        Assert.InRange(glow.range, 2, 6);

        // At (10, 0, -15) the player is past the view distance, so neither the glow nor the swirl
        // is found by name. Back at the origin both return, and the range restarts near zero.
        Play.Player.transform.position = new Vector3(10, 0, -15);
        Play.Run(host, "frames 2");
        Assert.Null(Engine.Find("PortalGlow"));
        Assert.Null(Engine.Find("Swirl"));
        Play.Player.transform.position = new Vector3(0, 0, 0);
        Play.Run(host, "frames 2");
        Assert.True(glow.gameObject.activeInHierarchy && Engine.Find("Swirl") != null);
        Assert.InRange(glow.range, 0, 0.5f);
    }

    [Fact]
    public void SwirlFragmentsAreDrawnIn()
    {
        var host = Play.Scene("Lobby", "frames 2");
        var swirl = Engine.Find("Swirl").GetComponent<ShiningEntry>();
        var frags = Engine.Named("SwirlFrag(Clone)").Select(f => f.transform).ToList();
        Assert.Equal(6, frags.Count);
        // Six fragments are expected. After one frame each one is within fragRadius, and unless it
        // was already within 0.03 of the centre, it has moved inward by absorbSpeed times 0.02,
        // the step this check allows per frame.
        var before = frags.Select(f => f.localPosition.magnitude).ToList();
        Play.Run(host, "frames 1");
        for (int i = 0; i < frags.Count; i++)
        {
            float now = frags[i].localPosition.magnitude;
            Assert.True(now <= swirl.fragRadius);
            if (before[i] > 0.03f) Assert.Equal(before[i] - swirl.absorbSpeed * 0.02f, now, 3);
        }
    }

    [Fact]
    public void NightLampFlickers()
    {
        var host = Play.Knight();
        var dark = Engine.Find("LightSwitch").GetComponent<InteractableLightSwitch>();
        // The player stands east of and below the switch and faces it twice, a frame apart, before
        // pressing E to bring up the night lamp.
        Play.Player.transform.position = dark.transform.position + new Vector3(2.5f, -1.5f, 0);
        Play.Run(host, "frames 1", "face LightSwitch", "frames 1", "face LightSwitch", "frames 1", "press E", "frames 2");
        var lamp = Engine.Find("NightLamp").GetComponent<Light>();
        float first = lamp.intensity;
        Play.Run(host, "frames 1");
        Assert.InRange(lamp.intensity, 0.5f, 1.5f);
        Assert.InRange(lamp.range, 4, 6);
        Assert.NotEqual(first, lamp.intensity);
    }

    [Fact]
    public void CeilingFanTurns()
    {
        var host = Play.Scene("Lobby");
        var fan = Engine.Find("CeilingFan").transform;
        float start = fan.rotation.eulerAngles.y;
        Play.Run(host, "frames 50");
        // The fan turns ninety degrees over 50 frames. The sum is taken modulo 360 because
        // eulerAngles reports y within 0 to 360, so a start of 300 expects 30.
        Assert.Equal((start + 90) % 360, fan.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void DamageNumbersShrinkAwayAndFollowTheirWorldPoint()
    {
        var host = Play.Knight();
        Play.Player.GetComponent<UnitStatsManager>().Hurt(5, null, Play.Player.transform.position);
        var number = Play.Controller.ingameInterface.GetComponentsInChildren<DamageTextScript>().First();
        var world = number.GetComponent<WorldUI>();
        Play.Run(host, "frames 1");
        // Compared as two-decimal text, the number sits at the screen position of its world point.
        // Once that point is moved five units behind the camera, the number is parked at (10000,
        // 10000, 0).
        Assert.Equal(Camera.main.WorldToScreenPoint(world.worldPos).ToString(), number.transform.position.ToString());
        world.worldPos = Camera.main.transform.position - Camera.main.transform.forward * 5;
        Play.Run(host, "frames 1");
        Assert.Equal(new Vector3(10000, 10000, 0), number.transform.position);
        Play.Run(host, "frames 18");
        Assert.InRange(number.transform.localScale.x, 0.05f, 0.95f);
        Play.Run(host, "frames 15");
        Assert.False(number);
    }

    [Fact]
    public void SpawnLightNarrowsThenGoes()
    {
        var host = Play.Scene("Level1", "spawn SpawnLight 0 0 0", "frames 1");
        var light = Engine.Find("SpawnLight(Clone)").transform;
        // The expected x and z are 2 − 2 × 0.04 = 1.92 at first and 0.92 after 25 more frames, a
        // drop of 0.04 per frame, while y stays at 5.
        Assert.Equal(new Vector3(2 - 2 * 0.04f, 5, 2 - 2 * 0.04f).ToString(), light.localScale.ToString());
        Play.Run(host, "frames 25");
        Assert.Equal(0.92f, light.localScale.x, 2);
        Play.Run(host, "frames 30");
        Assert.False(light);
    }

    [Fact]
    public void BoltBranchesOut()
    {
        var host = Play.Scene("Lobby", "spawn Bolt 10 1 10", "frames 1");
        var bolt = Engine.Find("Bolt(Clone)").transform;
        int first = bolt.GetComponentsInChildren<Transform>().Length;
        Play.Run(host, "frames 20");
        Assert.True(bolt.GetComponentsInChildren<Transform>().Length > first);
        Assert.NotEmpty(Engine.Named("BoltLeaf(Clone)"));
    }

    [Fact]
    public void SpawnerSpawnsItsRounds()
    {
        // The spawner is placed at frame 0. There are no coins by frame 99, three gold coins by
        // frame 124, two mana orbs by frame 149, and still three coins at frame 209.
        var host = Play.Scene("Lobby", "spawn CoinSpawner 15 1 -15", "frames 99");
        Assert.Empty(Engine.Named("GoldCoin(Clone)"));
        Play.Run(host, "frames 25");
        Assert.Equal(3, Engine.Named("GoldCoin(Clone)").Count());
        Assert.Empty(Engine.Named("ManaOrb(Clone)"));
        Play.Run(host, "frames 25");
        Assert.Equal(2, Engine.Named("ManaOrb(Clone)").Count());
        Play.Run(host, "frames 60");
        Assert.Equal(3, Engine.Named("GoldCoin(Clone)").Count());
    }

    [Fact]
    public void TipStaysWhileItIsSet()
    {
        var host = Play.Scene("Lobby", "spawn Tip", "frames 1");
        var tip = Engine.Find("Tip(Clone)").GetComponent<TipTextScript>();
        // Calling SetTip every frame for 20 frames keeps the tip alive with its text and size. Six
        // frames without a renewal are enough for it to be destroyed.
        for (int i = 0; i < 20; i++)
        {
            tip.SetTip("Press E", 30);
            Play.Run(host, "frames 1");
        }
        Assert.Equal("Press E", tip.tipText.text);
        Assert.Equal(30, tip.tipText.fontSize);
        Play.Run(host, "frames 6");
        Assert.False(tip);
    }
}
