using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the host as a user would: typed commands on a fresh game.
static class Play
{
    // A fresh game on that scene, with the same random numbers whatever ran before.
    public static Host Scene(string scene, params string[] commands)
    {
        var host = new Host();
        // Reseeding on every start gives each test the same random sequence, whatever ran before
        // it.
        Random.InitState(1);
        host.Play(scene);
        Run(host, commands);
        return host;
    }

    public static void Run(Host host, params string[] commands)
    {
        // The host returns an empty string for every command it accepts. Any logged error also
        // fails the run.
        foreach (var command in commands) Assert.Equal("", host.Execute(command));
        Assert.Equal(0, Debug.errorCount);
    }

    /// <summary>
    /// A click is Mouse0 held for exactly one frame. The 30 frames that follow let the preview
    /// settle.
    /// </summary>
    public static string[] Preview(string dummy) => new[] { "pointat " + dummy, "hold Mouse0", "frames 1", "release Mouse0", "frames 30" };

    // The Lobby with the Knight chosen and its first weapon in hand.
    public static Host Knight(params string[] commands)
    {
        var host = Scene("Lobby", "click Begin", "frames 10");
        Run(host, Preview("KnightDummy"));
        // Thirty frames cover the delay before the first weapon is handed out.
        Run(host, "click Go", "frames 30");
        Run(host, commands);
        return host;
    }

    /// <summary>
    /// Looked up on every use, because each scene load replaces the controller.
    /// </summary>
    public static GameControllerScript Controller => GameObject.FindWithTag("GameController").GetComponent<GameControllerScript>();

    public static GameObject Player => Controller.main_Player;
}
