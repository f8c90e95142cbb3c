// The "Lobby" scene: a room with the character select, its dummies and the characters to play.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Unlike Level1, this calls CrossScene() whether or not one already exists.
    /// </summary>
    static void Lobby()
    {
        var c = Common();
        CrossScene();
        // The floor is 40 by 40 with its top at y 0; the walls stand at ±20, 4 high and 1 thick.
        Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
        Box("WallNorth", null, new Vector3(0, 2, 20), new Vector3(40, 4, 1));
        Box("WallSouth", null, new Vector3(0, 2, -20), new Vector3(40, 4, 1));
        Box("WallWest", null, new Vector3(-20, 2, 0), new Vector3(1, 4, 40));
        Box("WallEast", null, new Vector3(20, 2, 0), new Vector3(1, 4, 40));

        // A 1-unit box whose bottom rests on the floor at y 0.
        var bin = Box("TrashBin", null, new Vector3(-6, 0.5f, 3), new Vector3(1, 1, 1));
        bin.tag = "Interactable";
        var trash = bin.AddComponent<InteractableTrashbin>();
        trash.identifyingName = "Trash bin";
        trash.farDistance = 3;
        // A 2-high box centred at y 1, so its bottom is on the floor.
        var portal = Box("Portal", null, new Vector3(-6, 1, 10), new Vector3(1, 2, 1)).AddComponent<InteractablePortal>();
        portal.tag = "Interactable";
        portal.identifyingName = "Portal";
        portal.farDistance = 3;
        // The effects take the portal's world position and are not parented to it.
        PortalEffects(portal.transform);
        // Camera position and rotation for the select view.
        c.characterSelectCameraPos = new Vector3(0, 2, -4);
        c.characterSelectCameraRot = new Vector3(15, 0, 0);
        CharacterSelect(c);
        LobbyMenu(c);
        Props();
        // The in-game interface starts hidden; the Go button's InterfaceUIMethods names it as
        // canvas2Show.
        c.ingameInterface.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the select canvas, its stat bars and its buttons, and hands the controller two sets
    /// of objects, all of which start inactive.
    /// </summary>
    static void CharacterSelect(GameControllerScript c)
    {
        var canvas = Canvas("CharacterSelectCanvas", true, typeof(InterfaceCharacterSelect));
        var select = canvas.GetComponent<InterfaceCharacterSelect>();
        c.characterSelectInterface = canvas.GetComponent<Canvas>();
        select.identifyingText = Label("PointedName", canvas.transform);
        select.menuOpenTime = 0.5f;
        // The left and right menus sit 250 to each side of the canvas centre.
        select.menuLeftBG = Panel("MenuLeft", canvas.transform, new Vector2(-250, 0)).GetComponent<Image>();
        select.menuRightBG = Panel("MenuRight", canvas.transform, new Vector2(250, 0)).GetComponent<Image>();
        select.menuHeadBG = Panel("MenuHead", canvas.transform, new Vector2(0, 100)).GetComponent<Image>();
        select.menuBottom = Panel("MenuBottom", canvas.transform, new Vector2(0, -150));
        select.headTitle = UI("HeadTitle", canvas.transform);
        select.headNameText = Label("HeadName", select.headTitle.transform);

        var panel = UI("StatsPanel", canvas.transform);
        select.nameText = Label("Name", panel.transform);
        // All four stat bars share a maximum of 999.
        select.statHP = Bar("MaxHp", panel.transform, 999).gameObject;
        select.statArmor = Bar("MaxArmor", panel.transform, 999).gameObject;
        select.statMana = Bar("MaxMana", panel.transform, 999).gameObject;
        select.statCritcal = Bar("Critical", panel.transform, 999).gameObject;

        var begin = Button("Begin", canvas.transform).gameObject.AddComponent<InterfaceStartCharacterSelect>();
        // Each button's click is wired to the method of the component added beside it.
        begin.GetComponent<Button>().onClick.AddListener(begin.StartCharacterSelect);
        var back = Button("Back", canvas.transform).gameObject.AddComponent<InterfaceCharacterSelectMenuBack>();
        back.characterSelectCanvas = canvas;
        back.GetComponent<Button>().onClick.AddListener(back.CharacterSelectMenuBack);
        var go = Button("Go", canvas.transform).gameObject.AddComponent<InterfaceStartIngame>();
        go.characterSelectCanvas = canvas;
        go.GetComponent<Button>().onClick.AddListener(go.StartLobbyGame);
        // A second component on the Go button, which shows the in-game interface and hides this
        // canvas.
        var change = go.gameObject.AddComponent<InterfaceUIMethods>();
        change.canvas2Show = c.ingameInterface.gameObject;
        change.canvas2Hide = canvas;
        change.loadingDuration = 1;
        change.fadeDuration = 1;
        select.buttonBack = back.GetComponent<Button>();
        select.buttonGo = go.GetComponent<Button>();

        // The stats panel, Back and Go go in one list; the title and the three dummies go in the
        // other.
        c.characterSelectHiddenObj = new[] { panel, back.gameObject, go.gameObject };
        c.characterSelectShowingObj = new[]
        {
            Label("ChooseTitle", canvas.transform, "Choose your character").gameObject,
            Dummy("Knight", 0, -2), Dummy("Ranger", 1, 0), Dummy("Stranger", 2, 2)
        };
        // Both lists start inactive.
        foreach (var hidden in c.characterSelectHiddenObj) hidden.SetActive(false);
        foreach (var showing in c.characterSelectShowingObj) showing.SetActive(false);
    }

    /// <summary>
    /// Anchors the panel by its RectTransform's anchoredPosition.
    /// </summary>
    static GameObject Panel(string name, Transform parent, Vector2 anchoredPosition)
    {
        var panel = UI(name, parent, typeof(Image));
        ((RectTransform)panel.transform).anchoredPosition = anchoredPosition;
        return panel;
    }

    // A character's stand-in in the lobby: pointing at it names it, holding the mouse previews it.
    static GameObject Dummy(string name, int id, float x)
    {
        // At z 5 and x from the caller: -2, 0 and 2 for IDs 0, 1 and 2.
        var dummy = Obj(name + "Dummy", null, new Vector3(x, 0, 5), typeof(BoxCollider), typeof(MeshRenderer), typeof(InterfaceCharacterDummy));
        dummy.tag = "CharacterDummy";
        var box = dummy.GetComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        var script = dummy.GetComponent<InterfaceCharacterDummy>();
        script.characterName = name;
        script.characterID = id;
        // The centre is 1.5 up and 2.5 toward -Z from the dummy.
        script.characterCenterObj = Obj("Center", dummy.transform, new Vector3(0, 1.5f, -2.5f));
        return dummy;
    }

    /// <summary>
    /// Turns a box into an interactable prop named by its object name, usable within 3 units.
    /// </summary>
    static T Prop<T>(string name, Vector3 position, Vector3 size) where T : InteractableBasic
    {
        var prop = Box(name, null, position, size).AddComponent<T>();
        prop.tag = "Interactable";
        prop.identifyingName = name;
        prop.farDistance = 3;
        return prop;
    }

    // The lobby's props along its west side: TV, light switch, fridge and lottery with its eggs.
    static void Props()
    {
        // The TV's flash is built as children of the prop.
        Flashing(Prop<InteractableTV>("TV", new Vector3(-12, 1, 8), new Vector3(0.5f, 1, 1.5f)).transform);
        // Both lamps sit at the same point 4 up; the night lamp starts inactive, so the room
        // begins lit.
        var lamp = Obj("Lamp", null, new Vector3(0, 4, 0), typeof(Light));
        var nightLamp = Obj("NightLamp", null, new Vector3(0, 4, 0), typeof(Light), typeof(ShiningLight));
        nightLamp.GetComponent<ShiningLight>().lightRange = new Vector2(0.5f, 1.5f);
        nightLamp.GetComponent<ShiningLight>().radiusRange = new Vector2(4, 6);
        var fan = Obj("CeilingFan", null, new Vector3(0, 3.8f, 0), typeof(MeshRenderer), typeof(RotateAxis)).GetComponent<RotateAxis>();
        fan.axis = Vector3.up;
        fan.rotateSpeed = 90;
        nightLamp.SetActive(false);
        var light = Prop<InteractableLightSwitch>("LightSwitch", new Vector3(-12, 1.5f, 4), new Vector3(0.2f, 0.4f, 0.4f));
        // isOn is true and matches the lit start, with the lamp as lightObj and the night lamp as
        // darkObj.
        light.isOn = true;
        light.lightObj = new[] { lamp };
        light.darkObj = new[] { nightLamp };
        Prop<InteractableFridge>("Fridge", new Vector3(-12, 1, 0), new Vector3(1, 2, 1));

        // The egg is a prefab, the lottery's one reward.
        var egg = Prefab("Egg", typeof(Rigidbody), typeof(SphereCollider), typeof(InteractableEgg));
        egg.tag = "Interactable";
        egg.GetComponent<SphereCollider>().radius = 0.25f;
        var eggScript = egg.GetComponent<InteractableEgg>();
        eggScript.identifyingName = "Egg";
        eggScript.farDistance = 3;
        eggScript.entity = Obj("Shell", egg.transform, typeof(MeshRenderer));
        eggScript.debris = Obj("Debris", egg.transform, typeof(MeshRenderer));
        eggScript.debris.SetActive(false);
        eggScript.treasureShootSpeed = 4;
        eggScript.debrisDuration = 1;

        var lottery = Prop<InteractableLottery>("Lottery", new Vector3(-12, 1, -4), new Vector3(1.5f, 2, 1.5f));
        // A trigger, so the lottery's own box, which encloses the balls, does not push them out;
        // the glass boxes hold them instead.
        lottery.GetComponent<BoxCollider>().isTrigger = true;
        lottery.isShopping = true;
        lottery.priceBlue = 100;
        // The entity is the lottery object itself.
        lottery.entity = lottery.gameObject;
        // Child positions use the lottery's local space, so at a scale of 2 in Y the tray's -0.45
        // lies 0.9 below the centre.
        Box("LotteryTray", lottery.transform, new Vector3(0, -0.45f, 0), new Vector3(0.9f, 0.1f, 0.9f));
        // Glass on four sides and above keeps the balls in while it cranks.
        foreach (var side in new[] { Vector3.left, Vector3.right, Vector3.forward, Vector3.back, Vector3.up })
        {
            // side * 0.45 places a slab at that face, and the scale shrinks to 0.05 along that
            // axis only: Vector3.left gives position (-0.45, 0, 0) and scale (0.05, 1, 1). There
            // is no bottom slab; the tray closes the box there.
            Box("LotteryGlass", lottery.transform, side * 0.45f, Vector3.one - Vector3.Scale(side, side) * 0.95f);
        }
        lottery.eggs = Obj("Eggs", lottery.transform);
        for (int i = 0; i < 3; i++)
        {
            // Three balls at x -0.25, 0 and 0.25, 0.2 below the centre in local units.
            var ball = Obj("Ball" + i, lottery.eggs.transform, new Vector3(-0.25f + 0.25f * i, -0.2f, 0), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
            ball.GetComponent<SphereCollider>().radius = 0.1f;
        }
        lottery.workingLights = Obj("WorkingLights", lottery.transform, typeof(Light));
        lottery.shootLights = Obj("ShootLights", lottery.transform, typeof(Light));
        lottery.workingLights.SetActive(false);
        lottery.shootLights.SetActive(false);
        // Not parented, so this is a world position: 1.1 east of the lottery's centre at x -12,
        // outside its 0.75 half-width.
        lottery.eggShootObj = Obj("EggOut", null, new Vector3(-10.9f, 0.6f, -4));
        // A yaw of 90 turns it to face +X into the room, and a pitch of -30 tilts it upward.
        lottery.eggShootObj.transform.rotation = Quaternion.Euler(-30, 90, 0);
        lottery.eggCrankySpeed = 2;
        lottery.crankDuration = 1;
        lottery.loadDuration = 0.5f;
        lottery.eggShootSpeed = 3;
        lottery.rewards = new[] { egg };
    }
}
