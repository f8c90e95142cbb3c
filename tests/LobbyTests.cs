/*
 * Plays through character select in the Lobby, from the first preview to starting as the Ranger.
 * It also checks that the cross-scene object outlives a scene reload while the controller is
 * replaced.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The Lobby through the host: character select (J1) and the cross-scene object (J18).
public class LobbyTests
{
    [Fact]
    public void CharacterSelectPreviewsAndStartsTheChosenCharacter()
    {
        var host = Play.Scene("Lobby", "click Begin");
        var shown = Play.Controller.characterSelectShowingObj;
        // After Begin, one more selection object is shown each frame, so step i shows i of them.
        for (int i = 1; i <= shown.Length; i++)
        {
            Assert.Equal(i, shown.Count(o => o.activeSelf));
            Play.Run(host, "frames 1");
        }
        Play.Run(host, "frames 6", "pointat KnightDummy", "frames 1");
        // The camera stick's position is compared as two-decimal text. It moves to (−2, 1.5, 2.5)
        // for a preview and back to (0, 2, −4) when the preview is left with Escape.
        Assert.Equal("(0.00, 2.00, -4.00)", Play.Controller.cameraStick.transform.position.ToString());
        Assert.Contains("PointedName=\"Knight\"", host.State());
        var music = Play.Controller.main_Camera.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip == Play.Controller.bgmRoom);

        Play.Run(host, Play.Preview("KnightDummy"));
        Assert.Contains("HeadName=\"Knight\" Name=\"Knight\" MaxHpValue=\"100/999\" MaxArmorValue=\"5/999\" MaxManaValue=\"200/999\" CriticalValue=\"0.1/999\"", host.State());
        Assert.Equal("(-2.00, 1.50, 2.50)", Play.Controller.cameraStick.transform.position.ToString());

        Play.Run(host, "press Escape", "frames 30");
        Assert.DoesNotContain("MaxHpValue", host.State());
        Assert.Equal("(0.00, 2.00, -4.00)", Play.Controller.cameraStick.transform.position.ToString());

        Play.Run(host, Play.Preview("StrangerDummy"));
        Assert.Contains("HeadName=\"Unknown\" Name=\"Stranger\" MaxHpValue=\"999/999\"", host.State());

        Play.Run(host, "click Back", "frames 30");
        Play.Run(host, Play.Preview("RangerDummy"));
        Play.Run(host, "click Go", "frames 2");
        // Starting as the Ranger shows its own stats and the loading canvas and locks the cursor.
        // The pistol is only given some frames later, in slot 1.
        Assert.Contains("player: Ranger(Clone) (0.00, 0.00, 5.00) HP 80/80 armor 3/3 mana 300/300 gold 0 blue 0", host.State());
        Assert.Contains("canvas SwitchingCanvas: Loading=\"Loading...\"", host.State());
        Assert.DoesNotContain("CharacterSelectCanvas", host.State());
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.DoesNotContain("PistolIcon", host.State());

        Play.Run(host, "frames 25");
        Assert.Contains("items: *1:PistolIcon 2:- 3:- 4:- 5:- 6:- 7:- 8:- 9:- 0:- | Pistol", host.State());
    }

    [Fact]
    public void CrossSceneObjectIsOneAcrossSceneLoads()
    {
        Play.Scene("Lobby");
        var cross = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();
        var oldController = Play.Controller;
        cross.goldCoin = 42;

        // A gold value is set before the reload, and a fresh Host runs three frames. The checks
        // expect one CrossScene object, the same one still holding 42, beside a new controller.
        SceneManager.LoadScene("Lobby");
        new Host().Frames(3);

        var all = GameObject.FindGameObjectsWithTag("CrossScene");
        Assert.Single(all);
        Assert.Same(cross.gameObject, all[0]);
        Assert.Equal(42, cross.goldCoin);
        Assert.NotSame(oldController, Play.Controller);
    }
}
