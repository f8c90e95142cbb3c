/*
 * Builds a north-south corridor joining roomSouth and roomNorth. It counts as designed once both
 * rooms are designed. Before building, it moves and resizes itself to fill the gap between them.
 * Its long sides get colliders and wall plates while its ends stay open, and entering or leaving
 * it shows or hides both rooms on the minimap.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelRouteNS : LevelBasic
{
    [HideInInspector]
    public GameObject roomSouth;
    [HideInInspector]
    public GameObject roomNorth;

    public override void OnUpdate()
    {
        base.OnUpdate();

        CheckConnection();
    }
    void CheckConnection()
    {
        // Polled every update; it sets designed once both rooms are assigned and designed.
        if (roomSouth && roomNorth && !designed)
        {
            if (roomSouth.GetComponent<LevelBasicRoom>().designed && roomNorth.GetComponent<LevelBasicRoom>().designed)
            {
                designed = true;
            }
        }
    }

    public override void PreBuild()
    {
        base.PreBuild();

        ReLocateNResize();
    }
    void ReLocateNResize()
    {
        int roomDis = controllerScript.roomDistance;
        int routeLength = controllerScript.routeWidth;

        LevelBasic south = roomSouth.GetComponent<LevelBasic>();
        LevelBasic north = roomNorth.GetComponent<LevelBasic>();

        // Shifts north by a quarter of the depth difference, while the trigger centre shifts back
        // so the trigger stays in place. With roomDistance 30, a south depth of 20 and a north
        // depth of 12, the corridor moves 2 cells and its width becomes 30 - 32 / 2 = 14. If it
        // started midway between room centres 30 cells apart, the facing edges lie at -5 and 9, so
        // the corridor now spans exactly that gap.
        float disMove = (south.RoomSize.y - north.RoomSize.y) * 0.25f;
        transform.localPosition += Vector3.forward * disMove * unitLength;
        trig.GetComponent<BoxCollider>().center -= Vector3.forward * disMove * unitLength;

        int width = roomDis - (south.RoomSize.y + north.RoomSize.y) / 2;
        RoomSize = new Vector2Int(routeLength, width);
    }

    public override void GenerateBaseColi()
    {
        base.GenerateBaseColi();

        float routeLength = controllerScript.routeWidth;

        // Scale colis
        Vector3 scale = coliFloor.transform.localScale;
        scale.x = unitLength * RoomSize.x;
        scale.z = unitLength * RoomSize.y;
        coliFloor.transform.localScale = scale;

        scale.y = unitLength;
        baseFloor.transform.localScale = scale;

        scale = trig.GetComponent<BoxCollider>().size;
        scale.x = unitLength * RoomSize.x;
        // The trigger spans roomDistance cells, reaching past the corridor's ends into both rooms.
        scale.z = unitLength * controllerScript.roomDistance;
        trig.GetComponent<BoxCollider>().size = scale;

        scale = coliWest.transform.localScale;
        scale.z = unitLength * RoomSize.y;
        coliWest.transform.localScale = scale;
        coliWest.transform.localPosition = Vector3.left * unitLength * RoomSize.x * 0.5f;

        coliEast.transform.localScale = scale;
        coliEast.transform.localPosition = Vector3.right * unitLength * RoomSize.x * 0.5f;

        // The end walls are off so the corridor opens into both rooms.
        coliNorth.SetActive(false);
        coliSouth.SetActive(false);
    }


    public override void GenerateWallPlates()
    {
        base.GenerateWallPlates();

        GameObject[] list = controllerScript.wallList;
        Vector2 roomLength = new Vector2(RoomSize.x, RoomSize.y) * unitLength;

        Vector3 startPos = transform.position + new Vector3(-roomLength.x + unitLength, 0, -roomLength.y + unitLength) * 0.5f;

        // Places one plate on each side per row, with list[1] on the first and last rows. The east
        // plate is cloned from the west instance just made and then turned to face West.
        for (int cnt = 0; cnt < RoomSize.y; cnt++)
        {
            Vector3 p1 = startPos + new Vector3(-1, 0, cnt) * unitLength;
            GameObject t = list[0];
            if (cnt == 0 || cnt == RoomSize.y - 1)
            {
                t = list[1];
            }
            t = Instantiate(t, p1, Quaternion.Euler(Vector3.zero));
            t.transform.SetParent(decorates.transform);
            t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.East;

            p1 = startPos + new Vector3(RoomSize.x, 0, cnt) * unitLength;

            t = Instantiate(t, p1, Quaternion.Euler(Vector3.zero));
            t.transform.SetParent(decorates.transform);
            t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.West;



        }
    }

    public override void OnPlayerEnter(Collider other)
    {
        base.OnPlayerEnter(other);

        if (roomSouth)
            ShowMinimap(roomSouth);
        if (roomNorth)
            ShowMinimap(roomNorth);
    }

    public override void OnPlayerExit(Collider other)
    {
        base.OnPlayerExit(other);

        if (roomSouth)
            HideMinimap(roomSouth);
        if (roomNorth)
            HideMinimap(roomNorth);
    }
    /// <summary>
    /// Unlike the room's version, this does not mark the room visited; it only colours the icon
    /// from its current state.
    /// </summary>
    void ShowMinimap(GameObject room)
    {
        var r = room.GetComponent<LevelBasic>();

        if (r.isPlayerInside)
            return;

        r.decorates.SetActive(true);
        r.currentMiniIcon.SetActive(true);

        if (r.isVisted)
            r.currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
        else r.currentMiniIcon.GetComponent<Image>().color = miniColorNeverVisit;
    }
    void HideMinimap(GameObject room)
    {
        var r = room.GetComponent<LevelBasic>();

        if (r.isPlayerInside)
            return;

        r.decorates.SetActive(false);

        if (r.isVisted)
            r.currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
        else r.currentMiniIcon.GetComponent<Image>().color = miniColorNeverVisit;
    }

}
