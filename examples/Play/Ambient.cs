// Ambient effects where the game shows them (pickups bob, the portal swirls and glows, the TV flickers), the
// spawnable effect prefabs (bolt, spawner, tip), and the "City" scene with the three city generators.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // A pickup's model, bobbing up and down; a pickup thrown again restarts it.
    static GameObject Bobbing(Transform pickup)
    {
        // The model is a child of the pickup, placed by SetParent with worldPositionStays false,
        // so it sits relative to the pickup; Grabbing stores the returned object as the pickup's
        // entity.
        var entity = Obj("Entity", pickup, typeof(MeshRenderer), typeof(CircleFlowing));
        var flow = entity.GetComponent<CircleFlowing>();
        // Two events, each given a one-second entry in timeDeltaList; here eventCount and the list
        // length are kept equal, as in every Circle component this file sets up.
        flow.eventCount = 2;
        flow.timeDeltaList = new[] { 1f, 1f };
        flow.isLocal = true;
        // The high point is offset 0.3 on Y only, which sets the bob's height.
        flow.HighPos = new Vector3(0, 0.3f, 0);
        return entity;
    }

    /// <summary>
    /// Puts a flash controller and a separate screen object side by side under the TV; Lobby's
    /// Props calls it on the TV prop's transform.
    /// </summary>
    static void Flashing(Transform tv)
    {
        var flash = Obj("ScreenFlash", tv, typeof(CircleFlash)).GetComponent<CircleFlash>();
        // The flash target is a sibling of the controller under the TV, not the controller itself.
        flash.flashObj = Obj("Screen", tv, typeof(MeshRenderer));
        flash.eventCount = 2;
        // Two half-second entries, so the list adds up to one second.
        flash.timeDeltaList = new[] { 0.5f, 0.5f };
    }

    // The portal's swirl of fragments and its glow, hidden beyond the view distance.
    static void PortalEffects(Transform portal)
    {
        // The root has no parent, so Obj's localPosition is the portal's world position; the
        // effects stay where they are made and do not follow the portal if it moves.
        var effects = Obj("PortalEffects", null, portal.position, typeof(FarIgnore)).GetComponent<FarIgnore>();
        var swirl = Obj("Swirl", effects.transform, typeof(ShiningEntry)).GetComponent<ShiningEntry>();
        // The fragment prefab is registered in prefabs under "SwirlFrag"; a second call to
        // PortalEffects would overwrite that entry.
        swirl.frag = Prefab("SwirlFrag", typeof(MeshRenderer));
        swirl.fragCount = 6;
        swirl.fragRadius = 1.5f;
        swirl.absorbSpeed = 1.5f;
        var glow = Obj("PortalGlow", effects.transform, typeof(Light), typeof(CircleShining)).GetComponent<CircleShining>();
        glow.eventCount = 2;
        glow.timeDeltaList = new[] { 1f, 1f };
        // Radius and intensity pair with the events by index: 6 and 2 for the radius, 2 and 0.5
        // for the intensity.
        glow.lightRadius = new[] { 6f, 2f };
        glow.lightIntensity = new[] { 2f, 0.5f };
        // Only what is in this list is handed to FarIgnore, so any new child of effects must be
        // added here as well.
        effects.obj2Hide = new[] { swirl.gameObject, glow.gameObject };
    }

    /// <summary>
    /// Makes three prefabs that are reached only through the prefabs dictionary; the spawner copies
    /// c.goldCoin and c.manaOrb as they are at call time, so those must be set on c first.
    /// </summary>
    static void Spawnables(GameControllerScript c)
    {
        var bolt = Prefab("Bolt", typeof(BoltExplosionLife)).GetComponent<BoltExplosionLife>();
        bolt.boltBranch = Prefab("BoltBranch", typeof(MeshRenderer));
        bolt.boltLeaf = Prefab("BoltLeaf", typeof(MeshRenderer), typeof(SmallOut));
        bolt.boltLeaf.GetComponent<SmallOut>().lifeTimeRange = new Vector2(0.2f, 0.4f);
        bolt.boltDepthRange = new Vector2Int(3, 5);
        bolt.boltChildRange = new Vector2Int(2, 3);
        bolt.boltBranchLength = 0.5f;
        bolt.boltErrorRadius = 0.5f;
        bolt.boltSleepTime = 0.05f;

        var spawner = Prefab("CoinSpawner", typeof(Spawner)).GetComponent<Spawner>();
        spawner.spawnObjs = new[] { c.goldCoin, c.manaOrb };
        // Counts pair with spawnObjs by index: 3 gold coins and 2 mana orbs, with roundInterval 2
        // and spawnInterval 0.2.
        spawner.objCounts = new[] { 3, 2 };
        spawner.roundInterval = 2;
        spawner.spawnInterval = 0.2f;

        var tip = Prefab("Tip", typeof(RectTransform), typeof(TipTextScript)).GetComponent<TipTextScript>();
        // Label goes through UI, which adds a RectTransform, and starts with empty text.
        tip.tipText = Label("TipText", tip.transform);
    }

    static void City()
    {
        // Empties the registry first, so the spawn command sees only this scene's prefabs; City
        // does not call Common() as Level1 and Lobby do.
        prefabs.Clear();
        // Camera.main finds the object tagged MainCamera, so the tag must be set before the next
        // line reads it; from (0, 120, -200), pitched 30 degrees down, it overlooks all three
        // generators at x -200, 0 and 200.
        Obj("Main Camera", null, new Vector3(0, 120, -200), typeof(Camera)).tag = "MainCamera";
        Camera.main.transform.rotation = Quaternion.Euler(30, 0, 0);
        // The four node prefabs and the mass and road prefabs are shared by all three generators,
        // so a change to one of them shows in every generator.
        var nodes = new[] { Prefab("Node1", typeof(MeshRenderer)), Prefab("Node2", typeof(MeshRenderer)), Prefab("Node3", typeof(MeshRenderer)), Prefab("Node4", typeof(MeshRenderer)) };
        var mass = Prefab("Mass", typeof(MeshRenderer));
        var road = Prefab("Road", typeof(MeshRenderer));

        // The grid generator sits 200 to the west of the ring generator.
        var grid = Obj("CityGrid", null, new Vector3(-200, 0, 0), typeof(CityFormTest)).GetComponent<CityFormTest>();
        grid.citySize = new Vector2Int(20, 20);
        grid.nodeMapPixel = 2;
        grid.sideDistance = 3;
        grid.plainMultiplier = 8;
        grid.heightMultiplier = 5;
        (grid.lv1NodeObj, grid.lv2NodeObj, grid.lv3NodeObj, grid.lv4NodeObj, grid.massMapObj) = (nodes[0], nodes[1], nodes[2], nodes[3], mass);

        // Sits at the origin; its settings are the same as ring3's, so the two differ only in
        // their component class.
        var ring = Obj("CityRing", null, Vector3.zero, typeof(CityFormTest2)).GetComponent<CityFormTest2>();
        (ring.cityRadius, ring.sideDistance, ring.endNodeCount, ring.ringCount) = (10, 4, 4, 2);
        (ring.nodeMapPixel, ring.nodeMapPixelLength, ring.heightMultiplier) = (2, 4, 5);
        (ring.lv1NodeObj, ring.lv2NodeObj, ring.lv3NodeObj, ring.lv4NodeObj, ring.massMapObj, ring.roadObj) = (nodes[0], nodes[1], nodes[2], nodes[3], mass, road);

        // 200 to the east, with the same radius, rings, map and prefab settings as the ring at the
        // origin.
        var ring3 = Obj("CityRing3", null, new Vector3(200, 0, 0), typeof(CityFormTest3)).GetComponent<CityFormTest3>();
        (ring3.cityRadius, ring3.sideDistance, ring3.endNodeCount, ring3.ringCount) = (10, 4, 4, 2);
        (ring3.nodeMapPixel, ring3.nodeMapPixelLength, ring3.heightMultiplier) = (2, 4, 5);
        (ring3.lv1NodeObj, ring3.lv2NodeObj, ring3.lv3NodeObj, ring3.lv4NodeObj, ring3.massMapObj, ring3.roadObj) = (nodes[0], nodes[1], nodes[2], nodes[3], mass, road);
    }
}
