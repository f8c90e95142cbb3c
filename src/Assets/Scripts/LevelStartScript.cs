/*
 * Builds a level when the scene starts. Start reads sizes from GameControllerScript, sets up a
 * square grid of rooms centred on dTableOffset and scales the ground collider to cover it. A
 * coroutine then waits, grows the room map from the centre by recursion, fits the minimap, marks
 * every spawned room as designed, waits again and spawns the player. The player's stats and items
 * are restored from CrossSceneScript. GrowMap shares dTable, dList and spawnedPortal across its
 * recursion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelStartScript : MonoBehaviour
{
    public GameObject worldBaseColi;
    public float startFreezeTime;
    public float playerWaitTime;
    public Vector3 startPos;

    /// <summary>
    /// The grid's side length in cells. Growth starts at dTableSize / 2 and indexes dTable
    /// directly, so every visited cell must stay in 0 to dTableSize - 1.
    /// </summary>
    public int dTableSize;

    /// <summary>
    /// The room budget passed to GrowMap. Each new room uses one, and every branch receives what is
    /// left at its parent.
    /// </summary>
    [Header("主干线长度")] public int roomCount;

    public GameObject[] levelGenes;
    public GameObject routeWEGene;
    public GameObject routeNSGene;

    private GameControllerScript controllerScript;
    private CrossSceneScript crossScene;
    private int levelID;
    private GameObject minimap;
    private int roomDistance;
    private float unitLength;
    private float miniUnitLength;

    /// <summary>
    /// Maps a grid cell to its room. A null cell is empty, and GrowMap checks this before placing
    /// anything.
    /// </summary>
    private LevelBasicRoom[,] dTable;
    private List<LevelBasicRoom> dList; //用于临时存放刚刚生成的东西
    private int dTableOffset;

    /// <summary>
    /// Allows at most one portal room per level.
    /// </summary>
    private bool spawnedPortal;

    private void Start()
    {
        controllerScript = GetComponent<GameControllerScript>();
        crossScene = GameObject.FindWithTag("CrossScene").GetComponent<CrossSceneScript>();
        levelID = 0;
        minimap = controllerScript.minimap;
        roomDistance = controllerScript.roomDistance;
        unitLength = controllerScript.unitLength;
        miniUnitLength = controllerScript.miniUnitLength;
        dTable = new LevelBasicRoom[dTableSize, dTableSize];
        dTableOffset = dTableSize / 2;
        dList = new List<LevelBasicRoom>();
        spawnedPortal = false;
        var currentScale = worldBaseColi.transform.localScale;
        // Covers the whole grid: 9 cells × roomDistance 3 × unitLength 10 gives a width of 270.
        currentScale.x = dTableSize * roomDistance * unitLength; //强行平铺
        currentScale.z = dTableSize * roomDistance * unitLength; //强行平铺
        worldBaseColi.transform.localScale = currentScale;
        //用于控制游戏进度
        StartCoroutine(InitializeLevelCoro());
    }

    private IEnumerator InitializeLevelCoro()
    {
        yield return new WaitForSeconds(startFreezeTime);

        InitLevel();
        // Starts at the centre cell with a zero direction, which GrowMap treats as the entry room.
        GrowMap(new Vector2Int(dTableOffset, dTableOffset), Vector2Int.zero, null, roomCount);
        SetupMinimap();
        ActivateMap();

        yield return new WaitForSeconds(playerWaitTime);

        InitPlayer();
    }

    private void InitLevel()
    {
        levelID = crossScene.levelID;
        controllerScript.levelID = levelID;
    }

    private void InitPlayer()
    {
        // playerID picks the prefab from characterList, placed at startPos.
        var p = Instantiate(controllerScript.characterList[crossScene.playerID], startPos, Quaternion.Euler(Vector3.zero));

        controllerScript.main_Player = p;

        //传入旧玩家数据
        var pStat = p.GetComponent<UnitStatsManager>();
        // InitialAddress runs before the stat setters; max values are set before each matching
        // current value.
        pStat.InitialAddress();
        pStat.UpdateMaxHp(crossScene.maxHp);
        pStat.Heal(crossScene.currentHp);
        pStat.UpdateMaxArmor(crossScene.maxArmor);
        pStat.HealArmor(crossScene.currentArmor);
        pStat.UpdateMaxMana(crossScene.maxMana);
        pStat.RegeMana(crossScene.currrentMana);
        pStat.GoldIncome(crossScene.goldCoin);
        pStat.BlueIncome(crossScene.blueCoin);
        pStat.UpdateCriticalChance(crossScene.criticalChance);
        pStat.RefreshUIStats();

        //装备道具
        var equippingItems = crossScene.GetComponentsInChildren<Item>();
        foreach (var i in equippingItems)
        {
            i.gameObject.transform.SetParent(p.transform);
            i.gameObject.transform.localPosition = Vector3.zero;
            i.Start(); //装备之后再刷新一下道具
            var pItemControl = p.GetComponent<PlayerItemController>();
            pItemControl.InitialAddress();
            pItemControl.GrabNewItem(i);
        }
    }

    //返回是否已经生成
    private bool GrowMap(Vector2Int currentPos, Vector2Int direction, GameObject preRoom, int roomLeft)
    {
        if (roomLeft <= 0)
        {
            return true;
        }

        // Cell (dTableOffset + 1, dTableOffset) with roomDistance 3 and unitLength 10 maps to
        // world (30, 0, 0); grid y becomes world z.
        var nextPos = new Vector3((currentPos.x - dTableOffset) * roomDistance * unitLength, 0,
            (currentPos.y - dTableOffset) * roomDistance * unitLength);

        //条件：地图为Null
        if (!dTable[currentPos.x, currentPos.y])
        {
            //Roll房间
            var probs = new[] {0, 0, 3, 0.5f, 0.5f, 0.5f, 0.5f};
            GameObject gene = null;
            if (direction == Vector2Int.zero)
            {
                gene = Instantiate(levelGenes[(int) LevelTypes.Entry], nextPos, Quaternion.Euler(Vector3.zero));
            }
            else if (!spawnedPortal && roomLeft == 1)
            {
                // The portal goes on the first new room reached with exactly one room of budget
                // left. spawnedPortal stops later branches from adding a second one.
                gene = Instantiate(levelGenes[(int) LevelTypes.Portal], nextPos, Quaternion.Euler(Vector3.zero));
                spawnedPortal = true;
            }
            else
            {
                // probs has one entry for each LevelTypes value except None, in the same order,
                // with zero for Entry and Portal. Its index is used directly as a levelGenes
                // index.
                gene = Instantiate(levelGenes[CustomMethods.WeightedRandom(probs)], nextPos,
                    Quaternion.Euler(Vector3.zero));
            }

            var currentRoom = gene.GetComponent<LevelBasicRoom>();
            currentRoom.PreDesign();

            //设置小地图方位
            currentRoom.miniLocalPos = new Vector3(currentPos.x + 0.5f, currentPos.y + 0.5f, 0);
            // The room is registered in dTable before any recursion, so child calls see this cell
            // as taken. dList keeps the order rooms were made for ActivateMap.
            dTable[currentPos.x, currentPos.y] = currentRoom;
            dList.Add(currentRoom);

            //生成通道
            if (direction != Vector2Int.zero)
            {
                var route = gene;
                // The passage sits halfway back toward preRoom. For direction right with a cell
                // size of 30, that is nextPos minus (15, 0, 0).
                var routePos = nextPos - new Vector3(direction.x, 0, direction.y) * roomDistance * unitLength * 0.5f;
                // route starts as gene only so it is never unassigned; here direction is always
                // one of the four unit steps.
                if (direction == Vector2Int.left || direction == Vector2Int.right)
                {
                    route = Instantiate(routeWEGene, routePos, Quaternion.Euler(Vector3.zero));
                }
                else if (direction == Vector2Int.up || direction == Vector2Int.down)
                {
                    route = Instantiate(routeNSGene, routePos, Quaternion.Euler(Vector3.zero));
                }

                //设置小地图方位
                route.GetComponent<LevelBasic>().miniLocalPos =
                    new Vector3(currentPos.x + 0.5f - direction.x * 0.5f, currentPos.y + 0.5f - direction.y * 0.5f, 0);

                //设置Route和Gene
                var preLevelRoomScript = preRoom.GetComponent<LevelBasicRoom>();
                // Left means the new room lies west of preRoom, so its east side and preRoom's
                // west side share the passage. Up is +z, north.
                if (direction == Vector2Int.left)
                {
                    currentRoom.routeEast = route;
                    preLevelRoomScript.routeWest = route;
                }
                else if (direction == Vector2Int.right)
                {
                    currentRoom.routeWest = route;
                    preLevelRoomScript.routeEast = route;
                }
                else if (direction == Vector2Int.up)
                {
                    currentRoom.routeSouth = route;
                    preLevelRoomScript.routeNorth = route;
                }
                else if (direction == Vector2Int.down)
                {
                    currentRoom.routeNorth = route;
                    preLevelRoomScript.routeSouth = route;
                }

                //设置Route
                var tempRouteEW = route.GetComponent<LevelRouteWE>();
                var tempRouteNS = route.GetComponent<LevelRouteNS>();
                if (direction == Vector2Int.left)
                {
                    tempRouteEW.roomWest = gene;
                    tempRouteEW.roomEast = preRoom;
                }
                else if (direction == Vector2Int.right)
                {
                    tempRouteEW.roomEast = gene;
                    tempRouteEW.roomWest = preRoom;
                }
                else if (direction == Vector2Int.up)
                {
                    tempRouteNS.roomNorth = gene;
                    tempRouteNS.roomSouth = preRoom;
                }
                else if (direction == Vector2Int.down)
                {
                    tempRouteNS.roomSouth = gene;
                    tempRouteNS.roomNorth = preRoom;
                }
            }

            // The budget drops only after this room is placed; every child call below receives the
            // reduced count.
            roomLeft--;
            var allDir = new[] {Vector2Int.up, Vector2Int.right, Vector2Int.down, Vector2Int.left};
            // Keeps the two directions at right angles to direction: for right (1, 0), newDirs
            // becomes up and down. For a zero direction, every entry is skipped.
            var newDirs = new Vector2Int[2];
            var counter = 0;
            for (var i = 0; i < allDir.Length; i++)
            {
                if (Mathf.Abs(direction.x) == Mathf.Abs(allDir[i].x) ||
                    Mathf.Abs(direction.y) == Mathf.Abs(allDir[i].y)) continue;
                newDirs[counter] = allDir[i];
                counter++;
            }

            //roll主干道
            var rollForBranches = new[] {10f, 1}; //roll分路和主干
            // The entry room gets all four directions, its continue-straight weight is set to 0,
            // and its decorations are turned on.
            if (direction == Vector2Int.zero)
            {
                newDirs = allDir;
                rollForBranches[1] = 0;
                gene.GetComponent<LevelBasicRoom>().decorates.SetActive(true);
            }

            // A result of 1, weighted 1 against 10, first tries to continue straight and only
            // turns if that returns false.
            if (CustomMethods.WeightedRandom(rollForBranches) == 1)
            {
                //分路
                if (!GrowMap(currentPos + direction, direction, gene, roomLeft))
                {
                    //主干生成
                    var rand = Random.Range(0, newDirs.Length);
                    // Three of the ten values from 0 to 9 grow both sides. Otherwise the second
                    // side is tried only when the first returns false.
                    if (Random.Range(0, 10) < 3) //概率换路
                    {
                        GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft);
                        // |rand - 1| swaps 0 and 1 between the two side directions. At the entry,
                        // where newDirs has four entries, it maps 2 to 1 and 3 to 2.
                        rand = Mathf.Abs(rand - 1);
                        GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft);
                    }
                    else if (!GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft))
                    {
                        rand = Mathf.Abs(rand - 1);
                        GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft);
                    }
                }
            }
            else
            {
                //主干
                var rand = Random.Range(0, newDirs.Length);
                if (Random.Range(0, 10) < 3) //概率换路
                {
                    GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft);
                    rand = Mathf.Abs(rand - 1);
                    GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft);
                }
                else if (!GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft)) //±1
                {
                    rand = Mathf.Abs(rand - 1);
                    if (GrowMap(currentPos + newDirs[rand], newDirs[rand], gene, roomLeft))
                    {
                        // When the fallback side placed a room, going straight is also tried from
                        // this room.
                        GrowMap(currentPos + direction, direction, gene, roomLeft);
                    }
                }
            }

            // Returns true because this cell got a room, whatever the child calls returned.
            return true;
        }


        //地图已经存在
        var dTableV = dTable[currentPos.x, currentPos.y].gameObject;
        var dScript = dTableV.GetComponent<LevelBasicRoom>();
        //线路被占用，返回
        if ((direction == Vector2Int.left && dScript.routeEast) ||
            (direction == Vector2Int.right && dScript.routeWest) ||
            (direction == Vector2Int.up && dScript.routeSouth) ||
            (direction == Vector2Int.down && dScript.routeNorth))
        {
            return false;
        }

        if (direction != Vector2Int.zero)
        {
            //生成通道
            var route = dTableV;
            var routePos = nextPos - new Vector3(direction.x, 0, direction.y) * roomDistance * unitLength * 0.5f;
            if (direction == Vector2Int.left || direction == Vector2Int.right)
            {
                route = Instantiate(routeWEGene, routePos, Quaternion.Euler(Vector3.zero));
            }
            else if (direction == Vector2Int.up || direction == Vector2Int.down)
            {
                route = Instantiate(routeNSGene, routePos, Quaternion.Euler(Vector3.zero));
            }

            //设置小地图方位
            route.GetComponent<LevelBasic>().miniLocalPos =
                new Vector3(currentPos.x + 0.5f - direction.x * 0.5f, currentPos.y + 0.5f - direction.y * 0.5f, 0);

            //设置Route和Gene
            var preLevelRoomScript = preRoom.GetComponent<LevelBasicRoom>();
            if (direction == Vector2Int.left)
            {
                dScript.routeEast = route;
                preLevelRoomScript.routeWest = route;
            }
            else if (direction == Vector2Int.right)
            {
                dScript.routeWest = route;
                preLevelRoomScript.routeEast = route;
            }
            else if (direction == Vector2Int.up)
            {
                dScript.routeSouth = route;
                preLevelRoomScript.routeNorth = route;
            }
            else if (direction == Vector2Int.down)
            {
                dScript.routeNorth = route;
                preLevelRoomScript.routeSouth = route;
            }

            //设置Route
            var tempRouteEW = route.GetComponent<LevelRouteWE>();
            var tempRouteNS = route.GetComponent<LevelRouteNS>();
            if (direction == Vector2Int.left)
            {
                tempRouteEW.roomWest = dTableV;
                tempRouteEW.roomEast = preRoom;
            }
            else if (direction == Vector2Int.right)
            {
                tempRouteEW.roomEast = dTableV;
                tempRouteEW.roomWest = preRoom;
            }
            else if (direction == Vector2Int.up)
            {
                tempRouteNS.roomNorth = dTableV;
                tempRouteNS.roomSouth = preRoom;
            }
            else if (direction == Vector2Int.down)
            {
                tempRouteNS.roomSouth = dTableV;
                tempRouteNS.roomNorth = preRoom;
            }
        }

        // Returns false even after linking a passage, so the caller goes on to try its other
        // directions.
        return false;
    }

    private void SetupMinimap()
    {
        //传入参数
        var miniParent = minimap.GetComponentInParent<InterfaceMinimap>();
        miniParent.SetLevel(levelID);

        // The bounding box of occupied cells starts at the centre cell, which the first GrowMap
        // call always fills.
        var xMin = dTableSize / 2;
        var xMax = dTableSize / 2;
        var yMin = dTableSize / 2;
        var yMax = dTableSize / 2;

        for (var i = 0; i < dTableSize; i++)
        {
            for (var j = 0; j < dTableSize; j++)
            {
                if (!dTable[i, j]) continue;
                
                // else-if holds because min is never above max, so a value below min can't also be
                // above max.
                if (i < xMin)
                {
                    xMin = i;
                }
                else if (i > xMax)
                {
                    xMax = i;
                }

                if (j < yMin)
                {
                    yMin = j;
                }
                else if (j > yMax)
                {
                    yMax = j;
                }
            }
        }

        // For cells x 4–6 and y 5–5, boundX is 3, boundY is 1 and center is (5.5, 5.5). The scale
        // is minimapSize / 3.
        var boundX = xMax - xMin + 1;
        var boundY = yMax - yMin + 1;
        var center = (new Vector2(xMin + xMax + 1, yMin + yMax + 1) * 0.5f);
        var mid = -center;
        // Dividing by the longer side fits the whole box inside minimapSize.
        if (boundX > boundY)
        {
            minimap.transform.localScale = Vector3.one * controllerScript.minimapSize / boundX;
        }
        else
        {
            minimap.transform.localScale = Vector3.one * controllerScript.minimapSize / boundY;
        }

        miniParent.compassArrow.transform.localScale = minimap.transform.localScale;

        // Added to the current localPosition, not assigned. In the example above, the shift is
        // (-4, -4) × miniUnitLength × scale.
        minimap.transform.localPosition += new Vector3(mid.x + boundX / 2f + Mathf.Max((boundY - boundX) / 2f, 0),
                                               mid.y + boundY / 2f + Mathf.Max((boundX - boundY) / 2f, 0), 0) *
                                           miniUnitLength * //增加偏移量
                                           minimap.transform.localScale.z;
    }

    private void ActivateMap()
    {
        //全部房间激活
        foreach (var i in dList)
        {
            // Runs after GrowMap has finished, so every room is flagged only once all rooms and
            // passages exist.
            i.designed = true;
        }
    }

    //0-枚举类型
    public enum LevelTypes
    {
        Entry,
        Portal,
        Enemy,
        Shop,
        Chest,
        BlueOre,
        GoldOre,
        None
    }
}
