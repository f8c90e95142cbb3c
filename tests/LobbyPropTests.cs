/*
 * Puts the Knight beside each lobby prop and uses it with E. It then checks the gold, lights,
 * pause state and coin changes, and what the lottery and the egg produce.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The lobby's props (J10): TV, light switch, fridge, lottery and its egg.
public class LobbyPropTests
{
    // The Knight in the lobby, standing east of the prop and aiming at it.
    static Host Beside(string prop)
    {
        var host = Play.Knight();
        Vector3 at = Engine.Find(prop).transform.position;
        // The player is set 2.5 units east of the prop at ground height, with a frame run before,
        // between and after the two face commands.
        Play.Player.transform.position = new Vector3(at.x + 2.5f, 0, at.z);
        Play.Run(host, "frames 1", "face " + prop, "frames 1", "face " + prop, "frames 1");
        return host;
    }

    static UnitStatsManager Stats => Play.Player.GetComponent<UnitStatsManager>();

    [Fact]
    public void TvGivesSomeGold()
    {
        var host = Beside("TV");
        Play.Run(host, "press E", "frames 1");
        Assert.InRange(Stats.goldCoin, 5, 19);
        Assert.Contains("gold " + Stats.goldCoin + " ", host.State());
    }

    [Fact]
    public void LightSwitchTogglesLightAndDark()
    {
        var host = Beside("LightSwitch");
        Play.Run(host, "press E", "frames 1");
        Assert.Null(Engine.Find("Lamp"));
        Assert.NotNull(Engine.Find("NightLamp"));
        Play.Run(host, "press E", "frames 1");
        Assert.NotNull(Engine.Find("Lamp"));
        Assert.Null(Engine.Find("NightLamp"));
    }

    [Fact]
    public void FridgePausesAndSellsBlue()
    {
        var host = Beside("Fridge");
        Play.Run(host, "press E", "frames 20");
        Assert.Contains("scene: Lobby (paused)", host.State());
        Assert.Contains("canvas FridgeCanvas: FridgeTitle=\"Fridge\"", host.State());
        Play.Run(host, "click Buy", "frames 1");
        Assert.Equal(5000, Stats.blueCoin);
        Play.Run(host, "click FridgeResume", "frames 20");
        Assert.DoesNotContain("paused", host.State());
    }

    [Fact]
    public void LotteryTakesBlueThenShootsAnEgg()
    {
        var host = Beside("Lottery");
        // Pressed before any blue coins are given, the lottery yields no egg. With 150 given, one
        // press costs 100 and leaves 50, and a second press while the lights are on takes nothing
        // more.
        Play.Run(host, "press E", "frames 100");
        Assert.Null(Engine.Find("Egg(Clone)"));

        Stats.BlueIncome(150);
        var balls = Engine.Find("Eggs").GetComponentsInChildren<Rigidbody>();
        // Every ball is set moving so that the final check shows them gathered back near the
        // machine, within 0.75 on both x and z.
        foreach (var ball in balls) ball.velocity = new Vector3(1, 0, 1);
        Play.Run(host, "press E", "frames 10");
        Assert.Equal(50, Stats.blueCoin);
        Assert.NotNull(Engine.Find("WorkingLights"));
        Play.Run(host, "press E", "frames 1");
        Assert.Equal(50, Stats.blueCoin);
        Play.Run(host, "frames 70");
        Assert.NotNull(Engine.Find("Egg(Clone)"));
        Assert.Null(Engine.Find("WorkingLights"));
        Vector3 machine = Engine.Find("Lottery").transform.position;
        Assert.All(balls, ball => Assert.True(Mathf.Abs(ball.transform.position.x - machine.x) < 0.75f && Mathf.Abs(ball.transform.position.z - machine.z) < 0.75f));
    }

    [Fact]
    public void EggBreaksIntoAWhiteItem()
    {
        var host = Play.Knight("spawn Egg", "frames 30", "face Egg(Clone)", "frames 1", "face Egg(Clone)", "frames 1", "press E", "frames 1");
        Assert.True(Engine.Find("Egg(Clone)").GetComponent<InteractableEgg>().debris.activeSelf);
        var names = Play.Controller.itemListWhite.Select(i => i.name + "(Clone)").ToList();
        // Exactly one root object named as a clone of a white item is moving upward, and the egg
        // is gone 60 frames later.
        Assert.Single(Engine.Roots(), o => names.Contains(o.name) && o.GetComponent<Rigidbody>().velocity.y > 0);
        Play.Run(host, "frames 60");
        Assert.Null(Engine.Find("Egg(Clone)"));
    }
}
