// The menus: pause, death, fridge and hurt canvases, the in-game Esc, and the lobby's menu of UI methods.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds an inactive canvas with an InterfacePauseCanvas and its head, centre and bottom
    /// panels. The title goes in the head, and MenuButton later fills the centre.
    /// </summary>
    static InterfacePauseCanvas PauseMenu(string name, string title)
    {
        var menu = Canvas(name, false, typeof(InterfacePauseCanvas)).GetComponent<InterfacePauseCanvas>();
        menu.openDuration = 0.3f;
        menu.closeDuration = 0.3f;
        menu.pauseHead = Panel("Head", menu.transform, new Vector2(-800, 200));
        // The title label takes the canvas name with Canvas swapped for Title, so PauseCanvas
        // gives PauseTitle and DeathCanvas gives DeathTitle.
        Label(name.Replace("Canvas", "Title"), menu.pauseHead.transform, title);
        menu.pauseCenter = Panel("Centre", menu.transform, Vector2.zero);
        menu.pauseBottom = Panel("Bottom", menu.transform, new Vector2(800, -200));
        // All three panels start with a y scale of 0, with x and z left at 1, so they stay flat
        // until something scales them back up.
        foreach (var part in new[] { menu.pauseHead, menu.pauseCenter, menu.pauseBottom }) part.transform.localScale = new Vector3(1, 0, 1);
        // The array starts empty rather than null, so the first MenuButton call has something for
        // Append to extend.
        menu.buttons = new Button[0];
        return menu;
    }

    /// <summary>
    /// Adds a button to the centre panel, lists it in menu.buttons and puts a T on the button's own
    /// object. The caller then hooks T's handler to that button's onClick.
    /// </summary>
    static T MenuButton<T>(InterfacePauseCanvas menu, string name) where T : Component
    {
        var button = Button(name, menu.pauseCenter.transform);
        // Append builds a new array on each call, so the list keeps the call order, for example
        // Resume, BackHome, Quit on the pause menu.
        menu.buttons = menu.buttons.Append(button).ToArray();
        return button.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Runs from Canvases after c.ingameInterface is set, which the first step needs. Each menu is
    /// stored on the controller through its Canvas component, which Canvas added.
    /// </summary>
    static void Menus(GameControllerScript c)
    {
        c.ingameInterface.gameObject.AddComponent<InterfaceIngame>();

        var pause = PauseMenu("PauseCanvas", "Paused");
        var resume = MenuButton<InterfacePauseCanvasResume>(pause, "Resume");
        // The resume button closes the canvas it is given. The fridge's close button reuses this
        // type with the fridge canvas instead.
        resume.pauseCanvas = pause.gameObject;
        resume.GetComponent<Button>().onClick.AddListener(resume.PauseCanvasResume);
        var home = MenuButton<InterfaceBackHome>(pause, "BackHome");
        home.GetComponent<Button>().onClick.AddListener(home.BackHome);
        var quit = MenuButton<InterfaceQuit>(pause, "Quit");
        quit.GetComponent<Button>().onClick.AddListener(quit.QuitGame);
        c.pauseCanvas = pause.GetComponent<Canvas>();

        var death = PauseMenu("DeathCanvas", "You died");
        var deathHome = MenuButton<InterfaceBackHome>(death, "DeathBackHome");
        deathHome.GetComponent<Button>().onClick.AddListener(deathHome.BackHome);
        var deathQuit = MenuButton<InterfaceQuit>(death, "DeathQuit");
        deathQuit.GetComponent<Button>().onClick.AddListener(deathQuit.QuitGame);
        c.deathCanvas = death.GetComponent<Canvas>();

        var fridge = PauseMenu("FridgeCanvas", "Fridge");
        var buy = MenuButton<InterfaceFridgeBuy>(fridge, "Buy");
        buy.GetComponent<Button>().onClick.AddListener(buy.Buy);
        var close = MenuButton<InterfacePauseCanvasResume>(fridge, "FridgeResume");
        close.pauseCanvas = fridge.gameObject;
        close.GetComponent<Button>().onClick.AddListener(close.PauseCanvasResume);
        c.fridgeCanvas = fridge.GetComponent<Canvas>();

        // The hurt canvas is a plain inactive canvas, not a PauseMenu. It has no panels or
        // buttons, only an Image named Red for InterfaceHurt.
        var hurt = Canvas("HurtCanvas", false, typeof(InterfaceHurt)).GetComponent<InterfaceHurt>();
        hurt.hurtBG = UI("Red", hurt.transform, typeof(Image)).GetComponent<Image>();
        hurt.fadePerS_255 = 255;
        c.hurtCanvas = hurt.GetComponent<Canvas>();
    }

    // The lobby's menu: the logo fades out and in, the in-game boxes scale, the website button opens a browser.
    static void LobbyMenu(GameControllerScript c)
    {
        // Unlike the other canvases, this one starts active.
        var ui = Canvas("MenuCanvas", true, typeof(InterfaceUIMethods)).GetComponent<InterfaceUIMethods>();
        var logo = UI("Logo", ui.transform, typeof(Image)).GetComponent<Image>();
        var help = Button("Help", ui.transform);
        // One array serves both fields, so Hide and Show act on the same two images: the logo and
        // the help button's.
        ui.image2Hide = ui.image2Show = new[] { logo, help.GetComponent<Image>() };
        // These boxes come from Canvases, so LobbyMenu has to run after Common. Before that, the
        // array would hold nulls.
        ui.obj2Scale = new[] { c.itemBox, c.statsBox, c.skillBox };
        Button("HideLogo", ui.transform).onClick.AddListener(() => ui.Hide(0.5f));
        Button("ShowLogo", ui.transform).onClick.AddListener(() => ui.Show(0.5f));
        // LargeUI scales the boxes by 1.25, and NormalUI sets them back to 1.
        Button("LargeUI", ui.transform).onClick.AddListener(() => ui.Scaling(1.25f));
        Button("NormalUI", ui.transform).onClick.AddListener(() => ui.Scaling(1));
        Button("Website", ui.transform).onClick.AddListener(() => ui.OpenBrowser("https://example.com"));
    }
}
