// The host example: plays Unity's part. It loads the scenes (built in code), feeds typed input to the game,
// runs its frames and prints what the screen would show as text. Commands come one a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine loop. It reads one command per line and answers with text.
/// </summary>
public class Host
{
    /// <summary>
    /// Keys sent with "press" stay down for exactly one frame and are released after it. Keys sent
    /// with "hold" stay down until a "release" command.
    /// </summary>
    readonly List<KeyCode> releaseAfterFrame = new List<KeyCode>();
    public bool Done { get; private set; }

    public static void Main()
    {
        var host = new Host();
        host.Play("Lobby");
        string line;
        // The loop ends on "quit", on a quit request from the game, or at the end of input.
        while (!host.Done && (line = Console.ReadLine()) != null)
        {
            string output = host.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }

    // As pressing Play in that scene would: a fresh game on that scene.
    public void Play(string scene)
    {
        // The engine is reset and the scenes are registered again before loading, so every Play
        // starts from nothing. One frame then runs before the first command is read.
        Engine.Reset();
        CrossSceneScript.scriptID = 0;
        Scenes.Register();
        SceneManager.LoadNow(scene);
        Frames(1);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Done; i++)
        {
            Engine.Frame();
            foreach (var key in releaseAfterFrame) Input.SetKey(key, false);
            releaseAfterFrame.Clear();
            // Done is checked after every frame, so a quit request stops a multi-frame run early.
            Done = Application.quitRequested;
        }
    }

    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # produce no output.
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        try
        {
            // The argument is the rest of the line, joined with single spaces. For example, "show
            // Main  Camera" gives the argument "Main Camera".
            return Run(words, words.Length > 1 ? string.Join(" ", words.Skip(1)) : "");
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
        {
            return "bad arguments: " + line.Trim();
        }
    }

    string Run(string[] words, string arg)
    {
        switch (words[0])
        {
            case "frames":
                Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                return "";
            case "press":
            case "hold":
            case "release":
                // The key name is case-insensitive. For example, "press space" gives
                // KeyCode.Space.
                if (!Enum.TryParse(arg, true, out KeyCode key)) return "unknown key: " + arg;
                Input.SetKey(key, words[0] != "release");
                if (words[0] == "press") releaseAfterFrame.Add(key);
                return "";
            case "mouse":
                // Both axes keep their values until the next "mouse" or "face" command sets them.
                Input.SetAxis("Mouse X", Number(words[1]));
                Input.SetAxis("Mouse Y", Number(words[2]));
                return "";
            case "point":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return "";
            case "pointat":
                return Named(arg, go => Input.mousePosition = Camera.main.WorldToScreenPoint(Center(go)));
            case "face":
                return Named(arg, Face);
            case "click":
                var button = Find(arg)?.GetComponent<Button>();
                // A disabled button is not clicked. An exception thrown by its handler is logged
                // and does not end the session.
                if (button == null || !button.enabled) return "no active button: " + arg;
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                return "";
            case "scene":
                if (!Scenes.names.Contains(arg)) return "no such scene: " + arg;
                Play(arg);
                return "";
            case "spawn":
                return Spawn(words);
            case "seed":
                // Seeds UnityEngine.Random so that a run can be replayed.
                UnityEngine.Random.InitState(int.Parse(words[1]));
                return "";
            case "state":
                return State();
            case "map":
                return Scenes.Map();
            case "show":
                var shown = Find(arg);
                return shown == null ? "no such object: " + arg : Show(shown);
            case "list":
                // With no argument, the root objects are listed. With an argument, every object
                // carrying that tag is listed.
                return string.Join("\n", (arg == "" ? Engine.Roots().ToArray() : GameObject.FindGameObjectsWithTag(arg)).Select(Describe));
            case "quit":
                Done = true;
                return "";
        }
        return "unknown command: " + words[0];
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same way under every locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // The object of that name nearest to the player, or to the camera.
    static GameObject Find(string name)
    {
        var controller = GameObject.FindWithTag("GameController")?.GetComponent<GameControllerScript>();
        // Falls back to the world origin when there is neither a player nor a main camera.
        Vector3 here = controller && controller.main_Player ? controller.main_Player.transform.position : Camera.main ? Camera.main.transform.position : Vector3.zero;
        // OrderBy is stable, so objects at equal distances keep the order Engine.Named returns
        // them in.
        return Engine.Named(name).OrderBy(o => Vector3.Distance(o.transform.position, here)).FirstOrDefault();
    }

    static string Named(string name, Action<GameObject> action)
    {
        var go = Find(name);
        if (go == null) return "no such object: " + name;
        action(go);
        return "";
    }

    static Vector3 Center(GameObject go)
    {
        var collider = go.GetComponent<Collider>();
        // Aims at the collider's bounds centre when there is a collider, because the pivot can sit
        // at a model's feet.
        return collider != null ? collider.bounds.center : go.transform.position;
    }

    // Mouse axes that turn the player's camera stick (through Player_Controller2) so the camera looks at the object.
    static void Face(GameObject target)
    {
        var controller = GameObject.FindWithTag("GameController")?.GetComponent<GameControllerScript>();
        var player = controller?.main_Player;
        if (!player) return;
        var control = player.GetComponent<Player_Controller2>();
        Transform cam = controller.main_Camera.transform;
        Vector3 euler = controller.cameraStick.transform.rotation.eulerAngles, to = Center(target);
        float yaw = euler.y, pitch = euler.x;
        // The camera sits offset from the stick's pivot, so turning the stick also moves where the
        // camera looks from. Each pass corrects by the remaining angle error, and ten passes
        // refine the aim.
        for (int i = 0; i < 10; i++)
        {
            Quaternion stick = Quaternion.Euler(pitch, yaw, euler.z);
            Vector3 from = control.cameraCenterObj.transform.position + stick * cam.localPosition;
            Vector3 have = stick * cam.localRotation * Vector3.forward, want = to - from;
            yaw += DeltaAngle(Heading(have).y, Heading(want).y);
            pitch += DeltaAngle(Heading(have).x, Heading(want).x);
        }
        Input.SetAxis("Mouse X", DeltaAngle(euler.y, yaw) / control.mouseSensitivity);
        // The Y axis is negated: a positive pitch change maps to a negative Mouse Y.
        Input.SetAxis("Mouse Y", -DeltaAngle(euler.x, pitch) / control.mouseSensitivity);
    }

    // Pitch (x) and yaw (y) of a direction, in degrees.
    static Vector2 Heading(Vector3 d) => new Vector2(-Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude), Mathf.Atan2(d.x, d.z)) * Mathf.Rad2Deg;

    /// <summary>
    /// Gives the shortest signed turn, in the range -180 to 180. Adding 540 keeps the value
    /// positive, because C#'s % keeps the sign of a negative dividend. For example, 350 to 10 gives
    /// 20, and 10 to 350 gives -20.
    /// </summary>
    static float DeltaAngle(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    string Spawn(string[] words)
    {
        if (words.Length < 2 || !Scenes.prefabs.TryGetValue(words[1], out var prefab)) return "no such prefab: " + (words.Length > 1 ? words[1] : "");
        Vector3 at;
        // With three coordinates the object is placed exactly there. Otherwise it goes 2 units
        // ahead along the ground plane.
        if (words.Length >= 5) at = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
        else
        {
            var player = GameObject.FindWithTag("GameController")?.GetComponent<GameControllerScript>().main_Player;
            Transform from = player ? player.transform : Camera.main.transform;
            Vector3 forward = from.forward;
            // When looking straight up or down, the flattened forward vector is zero, so the
            // object spawns at the player's own position.
            at = from.position + new Vector3(forward.x, 0, forward.z).normalized * 2;
        }
        UnityEngine.Object.Instantiate(prefab, at, prefab.transform.rotation);
        return "";
    }

    static string Describe(GameObject go)
    {
        string text = go.name + " [" + go.tag + "] " + go.transform.position;
        var stats = go.GetComponent<UnitStatsManager>();
        if (stats != null) text += " HP " + stats.currentHp + "/" + stats.maxHp;
        var hp = go.GetComponent<HpManager>();
        // An object with both components prints both HP values.
        if (hp != null) text += " HP " + hp.hp;
        return text;
    }

    // What the screen shows of one object: its pose and, where present, its light, text, image and renderer.
    static string Show(GameObject go)
    {
        var t = go.transform;
        string text = go.name + " " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale;
        var light = go.GetComponent<Light>();
        if (light != null) text += " light range " + Round(light.range) + " intensity " + Round(light.intensity);
        var label = go.GetComponent<Text>();
        if (label != null) text += " text \"" + label.text + "\" " + label.color + " size " + label.fontSize;
        var image = go.GetComponent<Image>();
        if (image != null) text += " image " + image.color;
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null) text += " renderer " + (renderer.enabled ? "on" : "off");
        return text;
    }

    /// <summary>
    /// Prints up to two decimals. For example, 2.5 gives "2.5" and 3.14159 gives "3.14".
    /// </summary>
    static string Round(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>
    /// A missing object gives an empty string instead of throwing.
    /// </summary>
    static string TextOf(GameObject go) => go ? go.GetComponent<Text>().text : "";

    // What the screen would show, as text.
    public string State()
    {
        var s = new StringBuilder();
        var gc = GameObject.FindWithTag("GameController");
        var controller = gc ? gc.GetComponent<GameControllerScript>() : null;
        s.AppendLine("scene: " + SceneManager.activeScene + (controller && controller.isPaused ? " (paused)" : ""));
        var player = controller ? controller.main_Player : null;
        if (player)
        {
            var box = controller.statsBox.GetComponent<StatsBoxScript>();
            s.AppendLine("player: " + player.name + " " + player.transform.position + " HP " + box.hpBar.GetComponent<InterfaceBarManager>().stat.text +
                " armor " + box.armorBar.GetComponent<InterfaceBarManager>().stat.text + " mana " + box.manaBar.GetComponent<InterfaceBarManager>().stat.text +
                " gold " + box.goldText.text + " blue " + box.blueText.text + " mana cost " + box.manaCostText.text);
        }
        if (controller && controller.itemBox.activeInHierarchy)
        {
            var items = controller.itemBox.GetComponent<ItemBoxScript>();
            var slots = controller.itemBox.GetComponentsInChildren<ItemSlotScript>().Select((slot, i) =>
            {
                // GetComponentsInChildren returns the slot's own Image first. Skipping it leaves
                // the first child image, which is the item icon, or nothing for an empty slot.
                var icon = slot.slot.GetComponentsInChildren<Image>().Skip(1).FirstOrDefault();
                // An enlarged slot is marked with *. Numbering runs 1 to 9 and the tenth slot
                // prints as 0.
                return (slot.slot.rectTransform.localScale.x > 1 ? "*" : "") + (i + 1) % 10 + ":" + (icon ? icon.name.Replace("(Clone)", "") : "-");
            });
            s.AppendLine("items: " + string.Join(" ", slots) + " | " + items.itemIdentifyingText.text);
        }
        if (controller) s.AppendLine("identify: \"" + TextOf(controller.identityfingText) + "\" price: \"" + TextOf(controller.costText) + "\" blue: \"" +
            TextOf(controller.costBlueText) + "\" hp: \"" + TextOf(controller.costHpText) + "\"");
        if (controller && controller.skillBox.activeInHierarchy)
        {
            var skill = controller.skillBox.GetComponent<SkillBoxScript>();
            s.AppendLine("skill: " + skill.skillNameText.text + " cd " + skill.skillBar.GetComponent<InterfaceBarManager>().stat.text +
                (skill.skillImage.activeSelf ? " ready" : "") + " knights " + skill.skillMultiText.text);
        }
        var roots = Engine.Roots().ToList();
        foreach (var canvas in roots.Where(o => o.GetComponent<Canvas>() != null))
        {
            var texts = canvas.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text.Length > 0).Select(t => t.name + "=\"" + t.text + "\"");
            s.AppendLine("canvas " + canvas.name + ": " + string.Join(" ", texts));
        }
        Vector3 here = player ? player.transform.position : Camera.main.transform.position;
        // Collects the roots plus any descendant that has a unit, HP or interactable component.
        // Distinct drops a root that also matches.
        var shown = roots.Concat(roots.SelectMany(r => r.GetComponentsInChildren<Component>())
            .Where(c => c is UnitStatsManager || c is HpManager || c is InteractableBasic).Select(c => c.gameObject)).Distinct();
        // UI objects (those with a RectTransform) are left out, and so is anything more than 30
        // units from the player or camera.
        foreach (var go in shown.Where(o => !(o.transform is RectTransform) && Vector3.Distance(o.transform.position, here) <= 30))
        {
            s.AppendLine("  " + Describe(go));
        }
        // TrimEnd drops the final newline.
        return s.ToString().TrimEnd();
    }
}
