/*
 * After the chest room's build, places copies of the fourth decorate prefab in a ring edgeDistance
 * cells inside the room's edges. It walks the bottom row, the right column, the top row and the
 * left column in turn.
 */
using UnityEngine;

public class LevelShopRoom : LevelChestRoom
{
    public int edgeDistance = 2;
    public int goodMultiplier = 1;

    public override void PostBuild()
    {
        base.PostBuild();

        CreateDecorates();
    }

    private void CreateDecorates()
    {
        // The step is the inner span divided by goodMultiplier with integer division. In a 10×10
        // room with edgeDistance 2, goodMultiplier 1 puts pieces at (2,2), (7,2), (7,7) and (2,7).
        // goodMultiplier 2 adds (5,2), (7,5), (4,7) and (2,4).
        for (int i = edgeDistance; i < RoomSize.x - edgeDistance; i += (RoomSize.x - edgeDistance * 2) / goodMultiplier)
        {
            var temp = Instantiate(controllerScript.decorateList[3], UseRealPos(i, edgeDistance, useCenter: true), transform.rotation);
            temp.transform.SetParent(colis.transform);
        }
        for (int i = edgeDistance; i < RoomSize.y - edgeDistance; i += (RoomSize.y - edgeDistance * 2) / goodMultiplier)
        {
            var temp = Instantiate(controllerScript.decorateList[3], UseRealPos(RoomSize.x - edgeDistance - 1, i, useCenter: true), transform.rotation);
            temp.transform.SetParent(colis.transform);
        }
        for (int i = RoomSize.x - edgeDistance - 1; i >= edgeDistance; i -= (RoomSize.x - edgeDistance * 2) / goodMultiplier)
        {
            var temp = Instantiate(controllerScript.decorateList[3], UseRealPos(i, RoomSize.y - edgeDistance - 1, useCenter: true), transform.rotation);
            temp.transform.SetParent(colis.transform);
        }
        for (int i = RoomSize.y - edgeDistance - 1; i >= edgeDistance; i -= (RoomSize.y - edgeDistance * 2) / goodMultiplier)
        {
            var temp = Instantiate(controllerScript.decorateList[3], UseRealPos(edgeDistance, i, useCenter: true), transform.rotation);
            temp.transform.SetParent(colis.transform);
        }
    }
}
