/*
 * Builds a rectangular room on a grid of unitLength cells. Each side either stays sealed or opens
 * a centred gap routeWidth cells wide into a connected route. PreDesign picks a random even size.
 * GenerateBaseColi sizes the floor, trigger and wall colliders from RoomSize, and for each side
 * chooses between one unbroken gate collider and two wall pieces flanking the gap.
 * GenerateWallPlates lines the border with wall plates that leave the same gaps. On player entry
 * and exit it records the player's room and shows or hides the neighbouring routes on the minimap.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBasicRoom : LevelBasic
{
    /// <summary>
    /// Connected route on each side; an unassigned one keeps that side closed. GenerateBaseColi and
    /// GenerateWallPlates read these, so they must be set before those run.
    /// </summary>
    [HideInInspector]
    public GameObject routeNorth;
    [HideInInspector]
    public GameObject routeSouth;
    [HideInInspector]
    public GameObject routeWest;
    [HideInInspector]
    public GameObject routeEast;
    /// <summary>
    /// Together with coliWest, coliEast, coliNorth and coliSouth, these form the two wall pieces
    /// flanking an open side's gap.
    /// </summary>
    public GameObject coliWest2;
    public GameObject coliEast2;
    public GameObject coliNorth2;
    public GameObject coliSouth2;
    /// <summary>
    /// One collider per side that spans the whole side plus five cells past each end; it stays
    /// active only on sides without a route.
    /// </summary>
    public GameObject gateWestColi;
    public GameObject gateEastColi;
    public GameObject gateNorthColi;
    public GameObject gateSouthColi;


    public override void PreDesign()
    {
        base.PreDesign();
        // Integer Random.Range excludes its upper bound, so each axis is 5 to 14 before doubling,
        // which gives an even size from 10 to 28 cells.
        RoomSize = new Vector2Int(UnityEngine.Random.Range(5, 15), UnityEngine.Random.Range(5, 15)) * 2;
    }

    public override void GenerateBaseColi()
    {
        base.GenerateBaseColi();

        // Held as a float so that routeLength / 2 below keeps a half cell for odd widths, while
        // RoomSize.y / 2 stays integer division.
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
        scale.z = unitLength * RoomSize.y;
        trig.GetComponent<BoxCollider>().size = scale;

        scale = coliWest.transform.localScale;
        // Each flank runs from the gap's edge to five cells past the room's corner. With
        // unitLength 1, RoomSize.y 20 and routeWidth 4, the length is (20 - 4) / 2 + 5 = 13 and
        // the centre is at z (10 + 5 + 2) / 2 = 8.5, so the piece spans z 2 to 15 and the mirrored
        // piece spans -15 to -2, leaving -2 to 2 open.
        scale.z = unitLength * (RoomSize.y - routeLength) / 2 + 5 * unitLength;
        coliWest.transform.localScale = scale;
        coliWest.transform.localPosition = Vector3.left * unitLength * RoomSize.x * 0.5f + Vector3.forward * unitLength * (RoomSize.y / 2 + 5 + routeLength / 2) * 0.5f;

        coliWest2.transform.localScale = scale;
        coliWest2.transform.localPosition = Vector3.left * unitLength * RoomSize.x * 0.5f + Vector3.back * unitLength * (RoomSize.y / 2 + 5 + routeLength / 2) * 0.5f;

        coliEast.transform.localScale = scale;
        coliEast.transform.localPosition = Vector3.right * unitLength * RoomSize.x * 0.5f + Vector3.forward * unitLength * (RoomSize.y / 2 + 5 + routeLength / 2) * 0.5f;

        coliEast2.transform.localScale = scale;
        coliEast2.transform.localPosition = Vector3.right * unitLength * RoomSize.x * 0.5f + Vector3.back * unitLength * (RoomSize.y / 2 + 5 + routeLength / 2) * 0.5f;

        // The gate collider has no gap and covers the full side plus five cells at each end: 20 +
        // 10 = 30 cells in the example above.
        scale.z = unitLength * (RoomSize.y + 10);
        gateWestColi.transform.localScale = scale;
        gateWestColi.transform.localPosition = Vector3.left * unitLength * RoomSize.x * 0.5f;

        gateEastColi.transform.localScale = scale;
        gateEastColi.transform.localPosition = Vector3.right * unitLength * RoomSize.x * 0.5f;

        scale = coliSouth.transform.localScale;
        scale.x = unitLength * (RoomSize.x - routeLength) / 2 + 5 * unitLength;
        coliSouth.transform.localScale = scale;
        coliSouth.transform.localPosition = Vector3.back * unitLength * RoomSize.y * 0.5f + Vector3.left * unitLength * (RoomSize.x / 2 + 5 + routeLength / 2) * 0.5f;

        coliSouth2.transform.localScale = scale;
        coliSouth2.transform.localPosition = Vector3.back * unitLength * RoomSize.y * 0.5f + Vector3.right * unitLength * (RoomSize.x / 2 + 5 + routeLength / 2) * 0.5f;

        coliNorth.transform.localScale = scale;
        coliNorth.transform.localPosition = Vector3.forward * unitLength * RoomSize.y * 0.5f + Vector3.left * unitLength * (RoomSize.x / 2 + 5 + routeLength / 2) * 0.5f;

        coliNorth2.transform.localScale = scale;
        coliNorth2.transform.localPosition = Vector3.forward * unitLength * RoomSize.y * 0.5f + Vector3.right * unitLength * (RoomSize.x / 2 + 5 + routeLength / 2) * 0.5f;

        scale.x = unitLength * (RoomSize.x + 10);
        gateSouthColi.transform.localScale = scale;
        gateSouthColi.transform.localPosition = Vector3.back * unitLength * RoomSize.y * 0.5f;

        gateNorthColi.transform.localScale = scale;
        gateNorthColi.transform.localPosition = Vector3.forward * unitLength * RoomSize.y * 0.5f;

        // Close route
        if (!routeWest)
        {
            // A closed side drops both flanks and keeps its gate collider. An open side drops the
            // gate collider so the gap is passable. Unity objects test false when unassigned or
            // destroyed.
            coliWest.SetActive(false);
            coliWest2.SetActive(false);
        }
        else
        {
            gateWestColi.SetActive(false);
        }

        if (!routeEast)
        {
            coliEast.SetActive(false);
            coliEast2.SetActive(false);
        }
        else
        {
            gateEastColi.SetActive(false);
        }

        if (!routeSouth)
        {
            coliSouth.SetActive(false);
            coliSouth2.SetActive(false);
        }
        else
        {
            gateSouthColi.SetActive(false);
        }

        if (!routeNorth)
        {
            coliNorth.SetActive(false);
            coliNorth2.SetActive(false);
        }
        else
        {
            gateNorthColi.SetActive(false);
        }
    }


    public override void GenerateWallPlates()
    {
        base.GenerateWallPlates();

        GameObject[] list = controllerScript.wallList;
        Vector2 roomLength = new Vector2(RoomSize.x, RoomSize.y) * unitLength;
        // Centre of cell (0, 0), the south-west cell, so startPos + (i, 0, j) * unitLength is the
        // centre of cell (i, j), with the offset taken along world axes.
        Vector3 startPos = transform.position + new Vector3(-roomLength.x + unitLength, 0, -roomLength.y + unitLength) * 0.5f;
        // Running from -1 to RoomSize.x lets the south and north rows also fill the four corner
        // cells, so the west and east loop below covers only rows 0 to RoomSize.y - 1.
        for (int cnt = -1; cnt < RoomSize.x + 1; cnt++)
        {
            bool createSouth = true;
            bool createNorth = true;
            // Leaves empty the routeWidth cells centred on a side that has a route. With
            // RoomSize.x 20 and routeWidth 4 the bounds are 8 and 12, so cells 8 to 11 get no
            // plate; both bounds use integer division.
            if (cnt >= (RoomSize.x - controllerScript.routeWidth) / 2 &&
                cnt < (RoomSize.x + controllerScript.routeWidth) / 2)
            {
                if (routeNorth)
                {
                    createNorth = false;
                }
                if (routeSouth)
                {
                    createSouth = false;
                }
            }
            if (createSouth)
            {
                // The south row sits at z index -1 and faces North, into the room; the north row
                // sits at index RoomSize.y and faces South.
                Vector3 pos = startPos + new Vector3(cnt, 0, -1) * unitLength;
                GameObject t = list[0];

                // Placed unrotated at a world position, then parented under decorates so the
                // plates are switched on and off with it.
                t = Instantiate(t, pos, Quaternion.Euler(Vector3.zero));
                t.transform.SetParent(decorates.transform);
                t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.North;
            }
            if (createNorth)
            {
                Vector3 pos = startPos + new Vector3(cnt, 0, RoomSize.y) * unitLength;
                GameObject t = list[0];

                t = Instantiate(t, pos, Quaternion.Euler(Vector3.zero));
                t.transform.SetParent(decorates.transform);
                t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.South;
            }
        }
        for (int cnt = 0; cnt < RoomSize.y; cnt++)
        {
            bool createEast = true;
            bool createWest = true;
            if (cnt >= (RoomSize.y - controllerScript.routeWidth) / 2 &&
                cnt < (RoomSize.y + controllerScript.routeWidth) / 2)
            {
                if (routeEast)
                {
                    createEast = false;
                }
                if (routeWest)
                {
                    createWest = false;
                }
            }
            if (createWest)
            {
                // West plates at x index -1 face East and east plates at index RoomSize.x face
                // West.
                Vector3 pos = startPos + new Vector3(-1, 0, cnt) * unitLength;
                GameObject t = list[0];

                t = Instantiate(t, pos, Quaternion.Euler(Vector3.zero));
                t.transform.SetParent(decorates.transform);
                t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.East;
            }
            if (createEast)
            {
                Vector3 pos = startPos + new Vector3(RoomSize.x, 0, cnt) * unitLength;
                GameObject t = list[0];

                t = Instantiate(t, pos, Quaternion.Euler(Vector3.zero));
                t.transform.SetParent(decorates.transform);
                t.GetComponent<DecorateWall>().facingDirection = DecorateWall.FacingDirection.West;
            }
        }
    }

    public override void OnPlayerEnter(Collider other)
    {
        base.OnPlayerEnter(other);

        // Marks this room as the player's current room and moves the minimap compass to its icon.
        controllerScript.main_Player_Room = this.gameObject;
        minimap.GetComponentInParent<InterfaceMinimap>().SetCompassPos(currentMiniIcon);

        if (routeNorth)
            ShowMinimap(routeNorth);
        if (routeSouth)
            ShowMinimap(routeSouth);
        if (routeWest)
            ShowMinimap(routeWest);
        if (routeEast)
            ShowMinimap(routeEast);
    }

    public override void OnPlayerExit(Collider other)
    {
        base.OnPlayerExit(other);

        // Routes shown on entry are hidden again unless the player is now inside one.
        controllerScript.main_Player_Room = null;

        if (routeNorth)
            HideMinimap(routeNorth);
        if (routeSouth)
            HideMinimap(routeSouth);
        if (routeWest)
            HideMinimap(routeWest);
        if (routeEast)
            HideMinimap(routeEast);
    }
    /// <summary>
    /// Skips a route the player is inside. Otherwise it reveals the route's decorations and icon
    /// and marks the route visited, so a route seen from a room is coloured with this room's
    /// miniColorVisit.
    /// </summary>
    void ShowMinimap(GameObject room)
    {
        var r = room.GetComponent<LevelBasic>();

        if (r.isPlayerInside)
            return;

        r.decorates.SetActive(true);
        r.currentMiniIcon.SetActive(true);

        r.isVisted = true;
        r.currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
    }
    /// <summary>
    /// Only the decorations are turned off; the icon stays active and is recoloured by visited
    /// state.
    /// </summary>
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
