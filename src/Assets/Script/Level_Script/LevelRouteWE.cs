/*
 * Shapes a corridor joining a west and an east room. OnUpdate marks the route as designed once
 * both rooms are assigned. PreBuild then shifts the route and sizes it to the gap between the
 * rooms, and GenerateBaseColi sizes its floor, trigger and side colliders from that size.
 * GenerateWallPlates lines both long sides with DecorateWall posts. While the player is in the
 * route, both neighbouring rooms' decorations and minimap icons are shown, and on leaving the
 * decorations are hidden again unless the player is inside that room.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelRouteWE : LevelBasic
{
    [HideInInspector] public GameObject roomWest;
    [HideInInspector] public GameObject roomEast;

    public override void OnUpdate()
    {
        base.OnUpdate();

        CheckConnection();
    }

    private void CheckConnection()
    {
        // Both ends must be assigned; this class only ever sets designed to true and never clears
        // it.
        if (roomWest && roomEast && !designed)
        {
            designed = true;
        }
    }

    public override void PreBuild()
    {
        base.PreBuild();

        ReLocateNResize();
    }

    private void ReLocateNResize()
    {
        var distance = controllerScript.roomDistance;
        var width = controllerScript.routeWidth;

        var roomWestScript = roomWest.GetComponent<LevelBasic>();
        var roomEastScript = roomEast.GetComponent<LevelBasic>();
        // The shift is half the difference of the rooms' half-widths: with roomDistance 20 and
        // room widths 8 and 4 it is 1 unit east and the length below is 20 − 6 = 14, which centres
        // the corridor between the facing edges of rooms whose centres lie 10 units either side of
        // its starting point.
        var shift = (roomWestScript.RoomSize.x - roomEastScript.RoomSize.x) * 0.25f;
        transform.localPosition += (Vector3.right * shift) * unitLength;
        // The trigger's centre moves back by the same amount, so it keeps its world position while
        // the body moves.
        trig.GetComponent<BoxCollider>().center -= (Vector3.right * shift) * unitLength;

        // Integer division: an odd sum of room widths loses its half unit.
        var length = distance - (roomWestScript.RoomSize.x + roomEastScript.RoomSize.x) / 2;
        RoomSize = new Vector2Int(length, width);
    }

    public override void GenerateBaseColi()
    {
        base.GenerateBaseColi();

        var width = controllerScript.routeWidth;

        var temp = coliFloor.transform.localScale;
        temp.x = unitLength * RoomSize.x;
        temp.z = unitLength * RoomSize.y;
        coliFloor.transform.localScale = temp;

        temp.y = unitLength;
        baseFloor.transform.localScale = temp;

        temp = trig.GetComponent<BoxCollider>().size;
        // The trigger spans the whole roomDistance, not just the shortened corridor, and stays
        // centred where the route was before the shift.
        temp.x = unitLength * controllerScript.roomDistance;
        temp.z = unitLength * RoomSize.y;
        trig.GetComponent<BoxCollider>().size = temp;

        temp = coliSouth.transform.localScale;
        temp.x = unitLength * RoomSize.x;
        coliSouth.transform.localScale = temp;
        // The north and south colliders share one scale and sit half the route width either side
        // of its centre.
        coliSouth.transform.localPosition = Vector3.back * unitLength * RoomSize.y * 0.5f;
        coliNorth.transform.localScale = temp;
        coliNorth.transform.localPosition = Vector3.forward * unitLength * RoomSize.y * 0.5f;

        // The ends stay open so the corridor runs into the rooms.
        coliWest.SetActive(false);
        coliEast.SetActive(false);
    }

    public override void GenerateWallPlates()
    {
        base.GenerateWallPlates();

        var wallList = controllerScript.wallList;
        var thisSize = new Vector2(RoomSize.x, RoomSize.y) * unitLength;
        // postPos is the centre of the cell at the lowest x and z corner; posts go in the row one
        // cell south of it and in the row RoomSize.y cells north, just outside both long sides.
        var postPos = transform.position + new Vector3(-thisSize.x + unitLength, 0, -thisSize.y + unitLength) * 0.5f;

        for (int j = 0; j < RoomSize.x; j++)
        {
            Vector3 tempPos = postPos + new Vector3(j, 0, -1) * unitLength;
            var tempObj = wallList[0];
            // The first and last post on each side use the second wall variant, e.g. RoomSize.x 14
            // puts them at j 0 and 13.
            if (j == 0 || j == RoomSize.x - 1)
            {
                tempObj = wallList[1];
            }
            tempObj = Instantiate(tempObj, tempPos, Quaternion.Euler(Vector3.zero));
            tempObj.transform.SetParent(decorates.transform);
            // South-row posts face North, toward the corridor, and north-row posts face South.
            tempObj.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.North;

            tempPos = postPos + new Vector3(j, 0, RoomSize.y) * unitLength;
            // Instantiated from the south post just created, so both sides use the same variant.
            tempObj = Instantiate(tempObj, tempPos, Quaternion.Euler(Vector3.zero));
            tempObj.transform.SetParent(decorates.transform);
            tempObj.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.South;
        }
    }

    public override void OnPlayerEnter(Collider other)
    {
        base.OnPlayerEnter(other);

        if (roomEast)
        {
            ShowMinimap(roomEast);
        }
        if (roomWest)
        {
            ShowMinimap(roomWest);
        }
    }

    public override void OnPlayerExit(Collider other)
    {
        base.OnPlayerExit(other);

        if (roomEast)
        {
            HideMinimap(roomEast);
        }
        if (roomWest)
        {
            HideMinimap(roomWest);
        }
    }

    private void ShowMinimap(GameObject room)
    {
        var script = room.GetComponent<LevelBasic>();
        // A room the player is standing in is left untouched by both show and hide.
        if (script.isPlayerInside) return;
        script.decorates.SetActive(true);
        script.currentMiniIcon.SetActive(true);
        if (script.isVisted)
        {
            script.currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
        }
        else
        {
            script.currentMiniIcon.GetComponent<Image>().color = miniColorNeverVisit;
        }
    }

    private void HideMinimap(GameObject room)
    {
        var script = room.GetComponent<LevelBasic>();
        if (script.isPlayerInside) return;
        // Only the decorations are hidden; the icon stays active and just has its colour
        // refreshed, so a room seen once stays on the minimap.
        script.decorates.SetActive(false);
        if (script.isVisted)
        {
            script.currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
        }
        else
        {
            script.currentMiniIcon.GetComponent<Image>().color = miniColorNeverVisit;
        }
    }
}
