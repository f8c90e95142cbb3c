/*
 * Drives menus and canvases through the host with the Play helpers. Those helpers start a fresh
 * seeded game and fail a step whenever a command returns text or Unity logs an error. Each test
 * starts a scene or the Knight setup, feeds typed clicks, held keys and frame counts, then reads
 * the host's State() text or scene objects directly. Some tests read process-wide state such as
 * Cursor.lockState and the PATH variable, and the assembly-wide CollectionBehavior attribute keeps
 * such tests from running at the same time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Menus and canvases (J14), through the host.
public class MenuTests
{
    /// <summary>
    /// Looked up on every use rather than stored, because each test builds a new game and
    /// Play.Player changes with it.
    /// </summary>
    static UnitStatsManager Stats => Play.Player.GetComponent<UnitStatsManager>();

    [Fact]
    public void EscPausesAndResumesAndNothingMovesMeanwhile()
    {
        // Both mouse buttons are still held when Escape pauses, so the later frames check that
        // held aim and fire do nothing while paused.
        var host = Play.Knight("hold Mouse1", "hold Mouse0", "frames 20", "press Escape", "frames 20");
        Assert.Contains("scene: Lobby (paused)", host.State());
        Assert.Contains("canvas PauseCanvas: PauseTitle=\"Paused\"", host.State());
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Vector3 at = Play.Player.transform.position;
        // The 20 frames of fire before the pause spend mana, so a value below 200 shows the fire
        // was live; it then serves as the baseline that must not drop.
        int mana = Stats.currrentMana;
        Assert.True(mana < 200);
        // Positions are compared through ToString, which rounds the components, so float noise
        // below that rounding does not fail the check.
        Play.Run(host, "hold W", "frames 30", "release W", "release Mouse0", "release Mouse1", "frames 1");
        Assert.Equal(at.ToString(), Play.Player.transform.position.ToString());
        Assert.Equal(mana, Stats.currrentMana);

        // Every button was released while paused, so resuming must relock the cursor without any
        // further shot spending mana.
        Play.Run(host, "press Escape", "frames 50");
        Assert.DoesNotContain("paused", host.State());
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(mana, Stats.currrentMana);

        // The Resume button must have the same effect as Escape and also leave no PauseCanvas in
        // the state text.
        Play.Run(host, "press Escape", "frames 20", "click Resume", "frames 20");
        Assert.DoesNotContain("paused", host.State());
        Assert.DoesNotContain("PauseCanvas", host.State());
    }

    [Fact]
    public void BackHomeReturnsToAFreshLobby()
    {
        // Leaving a level for home goes through the pause menu's BackHome button after the level
        // has run for 100 frames.
        var host = Play.Scene("Level1", "seed 5", "frames 100", "press Escape", "frames 20", "click BackHome", "frames 2");
        var cross = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();
        // Adding the four fields checks them in one assert: with none negative, a zero sum means
        // each was reset to 0.
        Assert.Equal(0, cross.levelID + cross.maxHp + cross.currentHp + cross.goldCoin);
        Assert.Contains("scene: Lobby\n", host.State());
        // The Lobby comes back with no player, and character selection is offered again.
        Assert.Null(Play.Player);
        Assert.Contains("canvas CharacterSelectCanvas", host.State());
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        // Quit is checked only through host.Done, one frame after the click.
        var host = Play.Knight("press Escape", "frames 20", "click Quit", "frames 1");
        Assert.True(host.Done);
    }

    [Fact]
    public void SwitchingCanvasShowsATipThenFades()
    {
        // These are the same steps as Play.Knight up to Go, but only one frame follows Go so the
        // switching canvas can be read at its start.
        var host = Play.Scene("Lobby", "click Begin", "frames 10");
        Play.Run(host, Play.Preview("KnightDummy"));
        Play.Run(host, "click Go", "frames 1");
        var switching = Play.Controller.switchingCanvas.GetComponent<InterfaceSwitchingCanvas>();
        Assert.Equal("Loading...", switching.loadingText.text);
        // The tip shown must be one of the canvas's own tipStrings, whichever one the seeded
        // random picks.
        Assert.Contains(switching.tipText.text, switching.tipStrings);
        // At 76 frames the text reads Ready and the dark background is partway through its fade,
        // with alpha between 0.3 and 0.7; 30 frames later the canvas is gone.
        Play.Run(host, "frames 75");
        Assert.Equal("Ready", switching.loadingText.text);
        Assert.InRange(switching.darkBG.color.a, 0.3f, 0.7f);
        Play.Run(host, "frames 30");
        Assert.DoesNotContain("SwitchingCanvas", host.State());
    }

    [Fact]
    public void LevelStartShowsTheSwitchingCanvas()
    {
        // Entering a level directly still shows the switching canvas on its first frame, and the
        // canvas is gone by frame 131.
        var host = Play.Scene("Level1", "frames 1");
        Assert.Contains("canvas SwitchingCanvas: Loading=\"Loading...\"", host.State());
        Play.Run(host, "frames 130");
        Assert.DoesNotContain("SwitchingCanvas", host.State());
    }

    [Fact]
    public void HideAndShowFadeTheirImagesWithButtonsOffMeanwhile()
    {
        // At 12 frames into HideLogo, the first image to hide is half faded and Help is disabled;
        // by 32 frames the image itself is disabled.
        var host = Play.Scene("Lobby", "click HideLogo", "frames 12");
        var ui = Engine.Find("MenuCanvas").GetComponent<InterfaceUIMethods>();
        var logo = ui.image2Hide[0];
        var help = Engine.Find("Help").GetComponent<Button>();
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        Assert.False(help.enabled);
        Play.Run(host, "frames 20");
        Assert.False(logo.enabled);

        // ShowLogo enables the image at once and fades it back in, keeping Help off until alpha
        // reaches 1 to two decimals.
        Play.Run(host, "click ShowLogo", "frames 12");
        Assert.True(logo.enabled);
        Assert.InRange(logo.color.a, 0.3f, 0.7f);
        Assert.False(help.enabled);
        Play.Run(host, "frames 20");
        Assert.Equal(1, logo.color.a, 2);
        Assert.True(help.enabled);
    }

    [Fact]
    public void WebsiteHandsItsAddressToTheSystemsOpener()
    {
        // A temporary directory holds a script named xdg-open that writes its first argument to
        // the file "opened"; putting the directory first on PATH makes a lookup of xdg-open find
        // this script.
        string bin = System.IO.Directory.CreateTempSubdirectory().FullName, opened = System.IO.Path.Combine(bin, "opened"), opener = System.IO.Path.Combine(bin, "xdg-open");
        System.IO.File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > " + opened + "\n");
        // The mode is set so the script can be run.
        System.IO.File.SetUnixFileMode(opener, (System.IO.UnixFileMode)0x1ed);
        string path = System.Environment.GetEnvironmentVariable("PATH");
        System.Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            Play.Scene("Lobby", "click Website");
            // The test polls for the result instead of reading it at once: up to 50 checks 100 ms
            // apart, about five seconds, stop as soon as the file exists.
            for (int i = 0; i < 50 && !System.IO.File.Exists(opened); i++) System.Threading.Thread.Sleep(100);
            // The trailing newline comes from echo in the script.
            Assert.Equal("https://example.com\n", System.IO.File.ReadAllText(opened));
        }
        finally
        {
            // PATH is restored in finally so later tests in this process do not pick up the
            // script, even when an assertion fails.
            System.Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public void ScalingResizesTheInGameBoxes()
    {
        // LargeUI scales each of the three in-game boxes to 1.25 in x and y and leaves z at 1.
        Play.Knight("click LargeUI", "frames 1");
        Assert.All(new[] { Play.Controller.itemBox, Play.Controller.statsBox, Play.Controller.skillBox },
            box => Assert.Equal(new Vector3(1.25f, 1.25f, 1), box.transform.localScale));
    }
}
