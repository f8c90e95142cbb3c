/*
 * Builds a bare room by hand, without a scene, and checks which world positions UseRealPos gives
 * for grid slots and for slots that are already taken.
 */
using UnityEngine;
using Xunit;

// UseRealPos: the slot rules that decorations, troops, floor plates and shop tables rest on.
public class LevelRoomTests
{
    static LevelBasicRoom MakeRoom(int size)
    {
        Engine.Reset();
        var controller = new GameObject("GameController", typeof(GameControllerScript), typeof(CustomMethods));
        controller.tag = "GameController";
        controller.GetComponent<GameControllerScript>().unitLength = 2;
        var room = new GameObject("Room", typeof(LevelBasicRoom)).GetComponent<LevelBasicRoom>();
        room.transform.position = new Vector3(100, 0, 50);
        // With unitLength 2 and the centre at (100, 0, 50), the expected positions fit centre +
        // (index − 2.5) × 2 on a size-6 grid. For example, slot (3, 3) is (101, 0, 51) and slot
        // (0, 5) is (95, 0, 55).
        Engine.Frame();
        room.RoomSize = new Vector2Int(size, size);
        return room;
    }

    [Fact]
    public void TakenSlotSendsCallerToNearestFreeSlot()
    {
        var room = MakeRoom(6);
        Vector3 first = room.UseRealPos(3, 3);
        Vector3 second = room.UseRealPos(3, 3);
        Assert.Equal(new Vector3(101, 0, 51), first);
        // A second request for (3, 3) lands one slot back on both axes.
        Assert.Equal(new Vector3(99, 0, 49), second);
    }

    [Fact]
    public void FloorPlatesTakeNoSlot()
    {
        var room = MakeRoom(6);
        Vector3 floor = room.UseRealPos(0, 5, false);
        Assert.Equal(floor, room.UseRealPos(0, 5, false));
        // A call with false leaves the slot free, so a later default call still gets the same
        // position.
        Assert.Equal(floor, room.UseRealPos(0, 5));
        Assert.Equal(new Vector3(95, 0, 55), floor);
    }

    [Fact]
    public void UseCenterKeepsTheRoomCentreForTheChest()
    {
        var room = MakeRoom(6);
        Vector3 centre = room.UseRealPos(2, 3, false);
        // useCenter moves the shop table off (99, 0, 51) without taking slot (2, 3).
        Vector3 shop = room.UseRealPos(2, 3, useCenter: true);
        Assert.Equal(new Vector3(99, 0, 51), centre);
        Assert.Equal(new Vector3(97, 0, 49), shop);
        Assert.Equal(centre, room.UseRealPos(2, 3));
    }
}
