/*
 * Serves as the base for a room. Start takes shared references and unit sizes from the
 * GameController object, calls OnStart, then runs BuildLevel. BuildLevel waits until designed is
 * set true, then runs the build steps in a fixed order. The RoomSize setter creates a table of
 * free cells, and UseRealPos claims the nearest free cell and turns it into a world position. The
 * trigger callbacks track the player, show decorations, recolour the minimap icon and forward to
 * the OnPlayerEnter/OnPlayerExit hooks that subclasses override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class LevelBasic : MonoBehaviour
{
    [HideInInspector]
    public GameObject currentMiniIcon;//現有的moni物件
    public GameObject miniIcon;//迷你地圖的原型
    public Color miniColorInside = new Color(1f, 1f, 0f, 130f / 255f);
    public Color miniColorVisit = new Color(1f, 1f, 1f, 100f / 255f);
    public Color miniColorNeverVisit = new Color(0f, 0f, 0f, 100f / 255f);
    [HideInInspector]
    public GameControllerScript controllerScript;
    [HideInInspector]
    public CustomMethods noiseGenerator;
    [HideInInspector]
    public NavMeshSurface navMeshSurface;
    [HideInInspector]
    public float unitLength;//實際的單位長度
    [HideInInspector]
    public GameObject minimap;//迷你地圖狂(UI)
    [HideInInspector]
    public float miniUnitLength;//迷你地圖單位長度
    [HideInInspector]
    public Vector3 miniLocalPos;//迷你地圖中的位置

    public GameObject colis;
    public GameObject decorates;
    public GameObject coliFloor;
    public GameObject trig;

    public GameObject coliWest; // 	牆壁 西邊
    public GameObject coliEast; // 	牆壁 東邊
    public GameObject coliNorth; // 	牆壁 北邊
    public GameObject coliSouth; // 	牆壁 南邊
    public GameObject baseFloor; // 	地形

    Vector2Int roomSize;
    /// <summary>
    /// Indexed [x, y]. True means the cell is still free. Cells are cleared only by UseRealPos with
    /// occupy set.
    /// </summary>
    bool[,] roomSlotTable;
    [HideInInspector]
    public bool designed = false;
    [HideInInspector]
    public bool isPlayerInside = false;
    [HideInInspector]
    public bool isVisted = false;

    public Vector2Int RoomSize
    {
        get
        {
            return roomSize;
        }
        // Setting RoomSize replaces the table and frees every cell, so it must be set before any
        // UseRealPos call.
        set
        {
            roomSize = value;
            roomSlotTable = new bool[roomSize.x, roomSize.y];
            for(int i = 0; i < roomSize.x; i++)
            {
                for(int j = 0; j < roomSize.y; j++)
                {
                    roomSlotTable[i, j] = true;
                }
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        GameObject gameController = GameObject.FindWithTag("GameController");
        controllerScript = gameController.GetComponent<GameControllerScript>();
        noiseGenerator = gameController.GetComponent<CustomMethods>();
        navMeshSurface = GetComponent<NavMeshSurface>();
        minimap = controllerScript.minimap;
        unitLength = controllerScript.unitLength;
        miniUnitLength = controllerScript.miniUnitLength;

        OnStart();
        StartCoroutine(BuildLevel());
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    IEnumerator BuildLevel()
    {
        // Polls once per physics step until another component sets designed to true.
        while (!designed)
        {
            yield return new WaitForFixedUpdate();
        }

        PreBuild();
        DrawMinimap();
        GenerateBaseColi();
        // The navmesh is baked after the base colliders and before the plates, so plates added
        // afterwards are not part of that bake.
        GenerateNevmesh();
        GenerateFloorPlates();
        GenerateWallPlates();
        PostBuild();
    }

    void DrawMinimap()
    {
        currentMiniIcon = Instantiate(miniIcon);
        RectTransform rectTrans = currentMiniIcon.GetComponent<RectTransform>();
        rectTrans.SetParent(minimap.transform);
        // miniLocalPos is in room units, and miniUnitLength turns it into minimap UI units.
        rectTrans.localPosition = miniLocalPos * miniUnitLength;
        rectTrans.localScale = Vector3.one;
        // The icon stays hidden until the player first enters the room's trigger.
        currentMiniIcon.SetActive(false);//iniit 小地圖die
    }

    void GenerateNevmesh()
    {
        if (navMeshSurface)
        {
            navMeshSurface.BuildNavMesh();
        }
    }

    void GenerateFloorPlates()
    {
        GameObject[] floorObjs = controllerScript.floorList;//地板link
        for (int row = 0; row < RoomSize.x; row++)
        {
            for (int col = 0; col < RoomSize.y; col++)
            {
                // occupy is false, so placing floor plates leaves every cell free for later
                // placement.
                Vector3 posFloor = UseRealPos(row, col, false);
                GameObject currentFloorObj = floorObjs[0];
                Vector2 objectSize = Vector2.one * 300 / 1000f;
                // Two noise checks run per cell, and the second overrides the first. Noise below
                // 0.3 on the second check picks floorList[2] even if the first check chose [1], so
                // floorList needs at least three entries.
                float noise = noiseGenerator.GeneratePerlinNoise(posFloor.x, posFloor.z, 1, objectSize);//room會有schema
                if (noise < 0.4f)
                {
                    currentFloorObj = floorObjs[1];
                }
                noise = noiseGenerator.GeneratePerlinNoise(posFloor.x, posFloor.z, 2, objectSize);//house同理
                if (noise < 0.3f)
                {
                    currentFloorObj = floorObjs[2];
                }
                currentFloorObj = Instantiate(currentFloorObj, posFloor, Quaternion.Euler(Vector3.zero));//結束生成地板
                currentFloorObj.transform.SetParent(decorates.transform);
            }
        }
    }

    /// <summary>
    /// Searches square rings of growing radius j around (x, y), scanning i then k from -j, and
    /// takes the first free in-bounds cell. useCenter skips centre cells: |2x + 1 - size| ≤ 1 marks
    /// one middle index for odd sizes (index 2 of 5) and two for even sizes (indices 1 and 2 of 4).
    /// </summary>
    public Vector3 UseRealPos(int x, int y, bool occupy = true, bool useCenter = false)//useCenter:房間中心被佔用(放寶箱)/room type的function/根據表格進行spawn
    {
        bool foundAvailableSlot = false;
        int j = 0;//第j個完成的place上沖突
        // Rings go out to max(size) - 1. If no free cell turns up, the requested x and y are used
        // as given.
        while (!foundAvailableSlot && j < Mathf.Max(roomSize.x, roomSize.y))//尋找等於是true的位置
        {
            for (int i = -j; i <= j; i++)//找到有大小格式
            {
                for (int k = -j; k <= j; k++)
                {
                    if (x + i >= 0 && x + i < roomSize.x && y + k >= 0 && y + k < roomSize.y)
                    {
                        if (roomSlotTable[x + i, y + k] && !(useCenter && Mathf.Abs(2 * (x + i) + 1 - roomSize.x) <= 1 && Mathf.Abs(2 * (y + k) + 1 - roomSize.y) <= 1))
                        {
                            x += i;
                            y += k;
                            foundAvailableSlot = true;
                            break;
                        }
                    }
                }

                if (foundAvailableSlot)
                {
                    break;
                }
            }

            j++;

            if (foundAvailableSlot)
            {
                break;
            }
        }

        if (occupy)
        {
            roomSlotTable[x, y] = false;//設為false告示大家該格已經滿了
        }
        Vector2 roomSizeFloat = new Vector2(RoomSize.x, RoomSize.y) * unitLength;//只要被總共的長寬*單位長度
        // Cells are centred on the room's transform. For example, size 3 and unit 10 put cell 0 at
        // -10, cell 1 at 0 and cell 2 at +10 on that axis.
        Vector3 centerDecrease = transform.position + new Vector3(-roomSizeFloat.x + unitLength, 0, -roomSizeFloat.y + unitLength) * 0.5f;//原本的位置
        return centerDecrease + new Vector3(x, 0, y) * unitLength;//完成最後位置
    }

    public virtual void GenerateWallPlates()//wallplate要create在floor plate上方,所以要先生成floor才會生成wall
    {

    }

    public virtual void PreDesign()
    {

    }

    public virtual void PreBuild()
    {
    }

    public virtual void PostBuild()
    {
    }

    public virtual void GenerateBaseColi()//create部分
    {
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnUpdate()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = true;
            isVisted = true;
            decorates.SetActive(true);
            // Uses the icon made in DrawMinimap, which exists only after BuildLevel has run.
            currentMiniIcon.SetActive(true);
            currentMiniIcon.GetComponent<Image>().color = miniColorInside;
            OnPlayerEnter(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = false;
            // On leaving, the icon turns to the visited colour, and decorations stay active.
            currentMiniIcon.GetComponent<Image>().color = miniColorVisit;
            OnPlayerExit(other);
        }
    }

    public virtual void OnPlayerEnter(Collider other)
    {

    }

    public virtual void OnPlayerExit(Collider other)
    {


    }



}
