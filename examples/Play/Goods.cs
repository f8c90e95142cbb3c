// Goods, chests and a destructible, with the UI prefabs they show: potion arrows, the chest icon and the hp bar.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Makes a pickup prefab with a 0.3 sphere collider and a bobbing model, named by its prefab
    /// name; the talents pass a price of 0 and set their own priceBlue or priceHp.
    /// </summary>
    static T Grabbing<T>(string name, GrabbingQuality quality, int price) where T : InteractableGrabbing
    {
        var pickup = Prefab(name, typeof(Rigidbody), typeof(SphereCollider), typeof(T));
        pickup.tag = "Interactable";
        pickup.GetComponent<SphereCollider>().radius = 0.3f;
        var grab = pickup.GetComponent<T>();
        grab.identifyingName = name;
        // Bobbing creates the "Entity" child under the pickup.
        grab.entity = Bobbing(pickup.transform);
        grab.quality = quality;
        grab.farDistance = 3.5f;
        grab.price = price;
        return grab;
    }

    static InteractablePotion Potion(string name, int heal, int mana)
    {
        // Every potion has Normal quality and a price of 10; only heal and mana differ.
        var potion = Grabbing<InteractablePotion>(name, GrabbingQuality.Normal, 10);
        potion.healPoint = heal;
        potion.manaRegePoint = mana;
        potion.uiOffset = new Vector3(0, 1, 0);
        return potion;
    }

    static T Chest<T>(string name) where T : InteractableChest
    {
        // The collider's centre is raised 0.5 so the box rests on the prefab's origin.
        var chest = Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(T), typeof(MeshRenderer));
        chest.tag = "Interactable";
        chest.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        var script = chest.GetComponent<T>();
        script.identifyingName = name;
        script.farDistance = 3.5f;
        // The lid is 1 unit up and opens to -100 degrees over 0.5 seconds.
        script.chestTop = Obj("Lid", chest.transform, new Vector3(0, 1, 0), typeof(MeshRenderer));
        script.chestOpenDuration = 0.5f;
        script.chestOpenAngle = -100;
        script.chestShootObj = Obj("ShootPoint", chest.transform, new Vector3(0, 1.2f, 0));
        // A rotation of -60 degrees about X tilts the shoot point's forward axis 60 degrees up, so
        // treasure is thrown upward and out.
        script.chestShootObj.transform.rotation = Quaternion.Euler(-60, 0, 0);
        script.treasureShootSpeed = 4;
        return script;
    }

    static GameObject WorldIcon(string name) => Prefab(name, typeof(RectTransform), typeof(Image), typeof(WorldUI));

    /// <summary>
    /// Level1 reads prefabs["ShopChest"] and prefabs["ChestWhite"], so these names must stay as
    /// they are and be registered before that lookup.
    /// </summary>
    static void Goods(GameControllerScript c)
    {
        c.arrowHp = WorldIcon("ArrowHp");
        c.arrowMana = WorldIcon("ArrowMana");
        c.arrowHpNMana = WorldIcon("ArrowHpNMana");
        c.iconChest = WorldIcon("IconChest");
        // Heal and mana pairs: 20/0, 0/50 and 20/50.
        c.itemListPotion = new[] { Potion("HpPotion", 20, 0).gameObject, Potion("ManaPotion", 0, 50).gameObject, Potion("HpManaPotion", 20, 50).gameObject };
        var maxHp = Grabbing<InteractableTalentMaxHp>("TalentMaxHp", GrabbingQuality.Blue, 0);
        maxHp.priceBlue = 50;
        var maxArmor = Grabbing<InteractableTalentMaxArmor>("TalentMaxArmor", GrabbingQuality.Blue, 0);
        maxArmor.priceHp = 10;
        c.itemListTalent = new[] { maxHp.gameObject, maxArmor.gameObject };

        c.chestNormal = Chest<InteractableChestBrown>("ChestBrown").gameObject;
        // ChestWhite is not stored on c; it is reached only through the prefabs dictionary.
        Chest<InteractableChestWhiteTip>("ChestWhite").uiOffset = new Vector3(0, 1.5f, 0);
        var shop = Chest<InteractableChestBrown>("ShopChest");
        shop.isShopping = true;
        shop.price = 20;

        // Solid is nested under Coor, not under the bar root, so it moves and scales with Coor.
        var bar = Prefab("HpBar", typeof(RectTransform), typeof(HpBarScript), typeof(WorldUI)).GetComponent<HpBarScript>();
        bar.hpBarBase = UI("Base", bar.transform, typeof(Image));
        bar.hpBarCoor = UI("Coor", bar.transform, typeof(Image));
        bar.hpBarSolid = UI("Solid", bar.hpBarCoor.transform, typeof(Image));
        c.hpBar = bar.gameObject;

        // A destructible with hp 30 and its own bar, which shows at BarPoint 1.5 above it.
        var barrel = Prefab("Barrel", typeof(BoxCollider), typeof(HpManager), typeof(HpBarManager));
        barrel.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        var hp = barrel.GetComponent<HpManager>();
        hp.hp = 30;
        (hp.orgEntity, hp.fragment) = Breakable(barrel.transform);
        hp.debrisTime = 2;
        var bars = barrel.GetComponent<HpBarManager>();
        bars.hpBarObj = Obj("BarPoint", barrel.transform, new Vector3(0, 1.5f, 0));
        bars.hpBarScale = Vector3.one;
    }
}
