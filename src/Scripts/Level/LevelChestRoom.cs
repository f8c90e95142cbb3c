/*
 * Builds a room fixed at chestRoomSize instead of a random size. After the inherited build, it
 * places one chest at the room's origin under colis.
 */
using UnityEngine;

public class LevelChestRoom : LevelBasicRoom
{
    public GameObject chest;
    public Vector2Int chestRoomSize;

    public override void PreDesign()
    {
        RoomSize = chestRoomSize;
    }

    public override void PostBuild()
    {
        base.PostBuild();

        CreateChest();
    }

    void CreateChest()
    {
        var t = Instantiate(chest, transform.position, transform.rotation);
        t.transform.SetParent(colis.transform);
    }
}
