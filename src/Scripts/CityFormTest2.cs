/*
 * Generates a city once, when the component starts, and builds it from prefab instances. The city
 * is a square grid of nodes, each with a weight from 0 to 4. Start runs three passes in a fixed
 * order. SetNodes raises node weights along random rays and along walks back to the centre.
 * SetMassHeightRoadMaps turns the weights at each cell's four corners into per-pixel building
 * mass, height and road maps. CreateObject then instantiates node, building and road objects from
 * those weights and maps. All passes share the row-major cityNodes list through GetNodeIndex and
 * GetNodeXY, and weights can only rise, so the order in which nodes are marked does not change the
 * final weights.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// The public fields are read only by the Start chain, so changing them after Start does not affect
/// a city that is already built.
/// </summary>
public class CityFormTest2 : MonoBehaviour
{
    /// <summary>
    /// The grid side is 2 * cityRadius - 1, with the centre node at (cityRadius - 1, cityRadius -
    /// 1); for example, 5 gives a 9x9 grid centred on (4,4).
    /// </summary>
    public int cityRadius;
    /// <summary>
    /// Subtracted from the outermost ring distance, so that ring nodes stay this many nodes further
    /// in from the grid edge.
    /// </summary>
    public int sideDistance;
    /// <summary>
    /// The base number of nodes per ring, scaled by a random factor from 0.5 to 1.5 and truncated;
    /// for example, 6 gives 3 to 9 nodes.
    /// </summary>
    public int endNodeCount;
    /// <summary>
    /// Ring i lies at (i + 1) / ringCount of the largest ring distance, so the last ring always
    /// reaches that distance.
    /// </summary>
    public int ringCount;

    /// <summary>
    /// The side length, in cells, of each node's square maps, which is also the number of cells
    /// that separate two adjacent nodes in world space.
    /// </summary>
    public int nodeMapPixel;
    /// <summary>
    /// The world size of one map cell, so one node step spans nodeMapPixel * nodeMapPixelLength
    /// units.
    /// </summary>
    public int nodeMapPixelLength;
    public float heightMultiplier;

    /// <summary>
    /// The prefab is chosen by the node's final weight, and a node with weight 0 spawns nothing.
    /// </summary>
    public GameObject lv1NodeObj;
    public GameObject lv2NodeObj;
    public GameObject lv3NodeObj;
    public GameObject lv4NodeObj;

    /// <summary>
    /// One massMapObj is spawned for each map cell that has a building, and one roadObj for each
    /// road cell.
    /// </summary>
    public GameObject massMapObj;
    public GameObject roadObj;
    
    private int cityLength;

    /// <summary>
    /// Row-major grid of cityLength * cityLength nodes, where the node at (x, y) sits at index x *
    /// cityLength + y.
    /// </summary>
    private List<CityNode> cityNodes = new List<CityNode>();


    private enum CityNodeTypes
    {
        none
    }

    /// <summary>
    /// Holds a weight plus maps for the square that spans from this node to its +x, +y and +x+y
    /// neighbours, with map index (i, j) running along (x, z) in world space.
    /// </summary>
    private class CityNode
    {
        public int nodeWeight;
        public CityNodeTypes nodeType;
        public float[][] massMap;
        public float[][] heightMap;
        public float[][][] roadMap;

        public CityNode(int weight, CityNodeTypes type, int mapSize)
        {
            nodeWeight = weight;
            nodeType = type;
            massMap = new float[mapSize][];
            heightMap = new float[mapSize][];
            for (int i = 0; i < mapSize; i++)
            {
                massMap[i] = new float[mapSize];
                heightMap[i] = new float[mapSize];
                for (int j = 0; j < mapSize; j++)
                {
                    massMap[i][j] = 0;
                    heightMap[i][j] = 0;
                }
            }

            // Layer 0 holds horizontal roads and layer 1 vertical roads, and the generator fills
            // only row 0 of layer 0 and column 0 of layer 1.
            roadMap = new float[2][][];
            for (int i = 0; i < 2; i++)
            {
                roadMap[i] = new float[mapSize][];
                for (int j = 0; j < mapSize; j++)
                {
                    roadMap[i][j] = new float[mapSize];
                    for (int k = 0; k < mapSize; k++)
                    {
                        roadMap[i][j][k] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Only raises the weight, so marking a node several times keeps the highest weight it was
        /// given.
        /// </summary>
        public void SetWeight(int weight)
        {
            if (weight > nodeWeight)
            {
                nodeWeight = weight;
            }
        }
    }

    private void Start()
    {
        // An odd side length gives the grid a single centre node.
        cityLength = (cityRadius * 2) - 1;

        //set initial Node grid
        for (int i = 0; i < cityLength * cityLength; i++)
        {
            // Every node starts at weight 0 with zeroed maps of size nodeMapPixel, so nodes that
            // the later passes skip still hold valid empty maps.
            cityNodes.Add(new CityNode(0, CityNodeTypes.none, nodeMapPixel));
        }

        //set initial Node weight
        SetNodes();
        //with nodes, set massmap
        SetMassHeightRoadMaps();

        // Must run after both passes, because it reads the final weights and the filled maps.
        CreateObject();
    }

    private void SetNodes()
    {
        //set highest(4) node in the center of the city
        //set 3 nodes near the highest(4) node
        //from the edge, trace to 3 nodes
        //set 2 nodes after tracing

        Vector2Int centerNodePos = new Vector2Int(1, 1) * (cityRadius - 1);
        // Marks the centre as 4, its four neighbours as 3, their neighbours as 2, and the next
        // ring as 1; for example, with centre (4,4) the node (5,4) becomes 3 and (6,4) becomes 2.
        SetWeight4(centerNodePos);
        Vector2Int[] endPos = new Vector2Int[endNodeCount];

        for (int i = 0; i < ringCount; i++)
        {
            // For example, endNodeCount 6 and a factor of 1.2 give (int)7.2 = 7 nodes in this
            // ring.
            int ringNodeCount = (int)(Random.Range(0.5f, 1.5f) * endNodeCount);
            float angle = 360f / ringNodeCount;
            float angleOffset = Random.Range(0, angle);
            for (int j = 0; j < ringNodeCount; j++)
            {
                // Each node falls between angle * j and angle * (j + 2) degrees, because both the
                // ring offset and the per-node jitter add up to one slot width.
                float targetAngle = (angle * j) + angleOffset + Random.Range(0, angle);
                float x = Mathf.Sin(Mathf.Deg2Rad * targetAngle);
                float y = Mathf.Cos(Mathf.Deg2Rad * targetAngle);
                // For example, ringCount 2, cityRadius 5 and sideDistance 1 give a top distance of
                // 3, so ring 0 sits at 1.5 nodes and ring 1 at 3 nodes.
                float length = (float)(i + 1) / ringCount * (cityRadius - sideDistance - 1);
                // The cosine goes to x and the sine to y, and the int casts truncate toward zero,
                // so an offset of 2.9 becomes 2 and -2.9 becomes -2.
                Vector2Int nowPos = new Vector2Int((int)(length * y), (int)(length * x)) + centerNodePos;

                // The chance of a weight-4 node halves with each ring: 0.5 for ring 0, 0.25 for
                // ring 1, 0.125 for ring 2.
                if (Random.Range(0f, 1f) < Mathf.Pow(0.5f, i + 1))
                {
                    SetWeight4(nowPos);
                }
                else
                {
                    SetWeight3(nowPos);
                }
                // Each step moves one node toward the centre and cuts the Manhattan distance by
                // one. The four branches cover every position except the centre, so the walk
                // always ends.
                while (nowPos != centerNodePos)
                {
                    // Lays weight 2 along the path, and weight 1 beside it, up to but not
                    // including the centre, which already holds 4.
                    SetWeight2(nowPos);

                    // Right of the centre with y at or above it: step down in y or left in x at
                    // random, but only in x once y equals the centre. The other three branches
                    // turn the same rule around the centre.
                    if (nowPos.x > centerNodePos.x && nowPos.y >= centerNodePos.y)
                    {
                        if (nowPos.y > centerNodePos.y && Random.Range(0, 2) == 0)
                        {
                            nowPos.y -= 1;
                        }
                        else
                        {
                            nowPos.x -= 1;
                        }
                    }
                    else if (nowPos.x <= centerNodePos.x && nowPos.y > centerNodePos.y)
                    {
                        if (nowPos.x < centerNodePos.x && Random.Range(0, 2) == 0)
                        {
                            nowPos.x += 1;
                        }
                        else
                        {
                            nowPos.y -= 1;
                        }
                    }
                    else if (nowPos.x < centerNodePos.x && nowPos.y <= centerNodePos.y)
                    {
                        if (nowPos.y < centerNodePos.y && Random.Range(0, 2) == 0)
                        {
                            nowPos.y += 1;
                        }
                        else
                        {
                            nowPos.x += 1;
                        }
                    }
                    else if (nowPos.x >= centerNodePos.x && nowPos.y < centerNodePos.y)
                    {
                        if (nowPos.x > centerNodePos.x && Random.Range(0, 2) == 0)
                        {
                            nowPos.x -= 1;
                        }
                        else
                        {
                            nowPos.y += 1;
                        }
                    }
                }

            }
        }


    }

    private void SetMassHeightRoadMaps()
    {
        // Treats each node as the (0,0) corner of a cell whose other corners are the nodes at +x,
        // +y and +x+y.
        for (int nodeIndex = 0; nodeIndex < cityNodes.Count; nodeIndex++)
        {
            float[][] nodeMassMap = cityNodes[nodeIndex].massMap;
            float[][] nodeHeightMap = cityNodes[nodeIndex].heightMap;
            float[][][] nodeRoadMap = cityNodes[nodeIndex].roadMap;
            // Converts a cell index into a 0..1 position across the cell; with nodeMapPixel 4,
            // each cell is 0.25 wide.
            float unitPixel = 1.0f / nodeMapPixel;

            //find nearseNode
            Vector2Int[] nearNodePos = new Vector2Int[4] { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, 1), new Vector2Int(1, 1) };
            // The corner nodes follow the order of nearNodePos: (0,0), (1,0), (0,1), (1,1).
            CityNode[] nearNode = new CityNode[4];
            bool isAllWeightZero = true;
            bool isAnyNodeNotExist = false;
            // The loop stops at the first corner outside the grid, which leaves the remaining
            // entries of nearNode null.
            for (int i = 0; i < nearNode.Length; i++)
            {
                Vector2Int nearNodeXY = GetNodeXY(nodeIndex) + nearNodePos[i];
                if (!CheckNodeExist(nearNodeXY))
                {
                    isAnyNodeNotExist = true;
                    break;
                }

                nearNode[i] = cityNodes[GetNodeIndex(nearNodeXY)];

                if (nearNode[i].nodeWeight != 0)
                {
                    isAllWeightZero = false;
                }
            }
            // Nodes in the last row or column lack a far corner, so their maps stay at zero and
            // they get no buildings or roads.
            if (isAnyNodeNotExist)
            {
                continue;
            }
            // If all four corners have weight 0, the cell stays empty, because every corner would
            // only yield zero mass and a height of 0.1.
            if (isAllWeightZero)
            {
                continue;
            }


            //Mass, Height Map
            for (int i = 0; i < nodeMassMap.Length; i++)
            {
                for (int j = 0; j < nodeMassMap[i].Length; j++)
                {
                    float mass = 0;
                    float height = 0;
                    for (int k = 0; k < nearNode.Length; k++)
                    {
                        //get node distance
                        Vector2 nodeDist = ((new Vector2(i + 0.5f, j + 0.5f) * unitPixel) - nearNodePos[k]);
                        float dist1 = nodeDist.magnitude;
                        // The Manhattan distance from the pixel centre to the corner; for example,
                        // the pixel centre (0.125, 0.125) is 0.25 from corner (0,0).
                        float dist2 = Mathf.Abs(nodeDist.x) + Mathf.Abs(nodeDist.y);

                        //get mass
                        float massValue = GetMass(nearNode[k].nodeWeight, dist2);
                        // The strongest corner wins; for the pixel 0.25 from corners of weight 4,
                        // 2 and 1, the masses are clamp(3) = 1, 0.75 and 0.375, so the mass is 1.
                        if (massValue > mass)
                        {
                            mass = massValue;
                        }

                        //get height
                        float heightValue = GetHeight(nearNode[k].nodeWeight, dist2);
                        if (heightValue > height)
                        {
                            height = heightValue;
                        }
                    }

                    //set final mass
                    nodeMassMap[i][j] = mass;
                    // A building is kept with a probability equal to its mass, so a mass of 1
                    // always keeps the building and a mass near 0 almost always clears it.
                    if (Random.Range(0f, 1f) > nodeMassMap[i][j])
                    {
                        // A height of -1 marks an empty cell, which CreateObject skips because it
                        // only builds where the height is above 0.
                        nodeHeightMap[i][j] = -1f;
                    }
                    else
                    {
                        nodeHeightMap[i][j] = height;
                    }
                }
            }
            cityNodes[nodeIndex].massMap = nodeMassMap;
            cityNodes[nodeIndex].heightMap = nodeHeightMap;


            //RoadMap
            float horizontalRoadWeight = Mathf.Max(nearNode[0].nodeWeight, nearNode[2].nodeWeight);
            // The horizontal road runs along the x = 0 edge between corners (0,0) and (0,1), and
            // the vertical road along the z = 0 edge between (0,0) and (1,0), each weighted by the
            // larger of its two end weights.
            float verticalRoadWeight = Mathf.Max(nearNode[0].nodeWeight, nearNode[1].nodeWeight);

            // Fills every column of row 0, so the road covers the full edge of the cell.
            for (int i = 0; i < nodeRoadMap[0][0].Length; i++)
            {
                nodeRoadMap[0][0][i] = horizontalRoadWeight;
            }
            // Fills row i of column 0 for every i, so the vertical road covers its full edge.
            for (int i = 0; i < nodeRoadMap[1].Length; i++)
            {
                nodeRoadMap[1][i][0] = verticalRoadWeight;
            }
        }
    }

    private void CreateObject()
    {
        //중요 : 노드 배치, 각 노드에서의 매스맵 배치

        for (int nodeIndex = 0; nodeIndex < cityNodes.Count; nodeIndex++)
        {
            //노드 배치
            GameObject nodeObj = null;
            // Weights outside 1 to 4, including 0, leave nodeObj null, and no node object is
            // spawned.
            switch (cityNodes[nodeIndex].nodeWeight)
            {
                case 1:
                    nodeObj = lv1NodeObj;
                    break;
                case 2:
                    nodeObj = lv2NodeObj;
                    break;
                case 3:
                    nodeObj = lv3NodeObj;
                    break;
                case 4:
                    nodeObj = lv4NodeObj;
                    break;
            }



            Vector2Int nodeXY = GetNodeXY(nodeIndex);

            // Shifts the origin so that the centre node lands on this transform; for example,
            // cityLength 9 gives an integer half of 4, so node (4,4) maps to transform.position.
            Vector3 nodePos = transform.position - new Vector3(1, 0, 1) * nodeMapPixel * nodeMapPixelLength * (cityLength / 2);
            // Nodes are placed nodeMapPixel * nodeMapPixelLength apart along x and z.
            Vector3 finalNodePos = nodePos + ((new Vector3(nodeXY.x, 0, nodeXY.y) * nodeMapPixel) * nodeMapPixelLength);

            if (nodeObj != null)
            {
                Instantiate(nodeObj, finalNodePos, transform.rotation);
            }


            //매스맵, 하이트맵, 도로맵 받죠잉
            float[][] nodeMassMap = cityNodes[nodeIndex].massMap;
            float[][] nodeHeightMap = cityNodes[nodeIndex].heightMap;
            float[][][] nodeRoadMap = cityNodes[nodeIndex].roadMap;

            //매스맵, 하이트맵 배치
            for (int i = 0; i < nodeHeightMap.Length; i++)
            {
                for (int j = 0; j < nodeHeightMap[i].Length; j++)
                {
                    // Kept cells have a height of at least 0.1, while cleared cells hold -1 and
                    // skipped nodes hold 0.
                    if (nodeHeightMap[i][j] > 0)
                    {
                        //건물이 있습니다 캬캬캬
                        Vector3 buildPos = finalNodePos + (new Vector3(i + 0.5f, 0, j + 0.5f) * nodeMapPixelLength);


                        //매스맵 배치
                        if (nodeHeightMap[i][j] <= 1)
                        {
                            // Heights up to 1 rise linearly, while heights above 1 grow as h^1.5;
                            // for example, h = 3 gives about 5.196 * heightMultiplier.
                            buildPos += Vector3.up * nodeHeightMap[i][j] * heightMultiplier;
                        }
                        else
                        {
                            buildPos += Vector3.up * Mathf.Pow(nodeHeightMap[i][j], 1.5f) * heightMultiplier;
                        }
                        // Keeps 40% to 50% of the rise above this transform.
                        buildPos.y = transform.position.y + (buildPos.y - transform.position.y) * Random.Range(0.8f, 1f) / 2;

                        GameObject buildMassObj = Instantiate(massMapObj, buildPos, transform.rotation);
                        // The Y scale is twice the rise of the centre, so a unit-tall object
                        // centred on its pivot starts at this transform's height. X and Z are
                        // fixed at 8.
                        buildMassObj.transform.localScale = new Vector3(8, (buildMassObj.transform.position.y - transform.position.y) * 2, 8);
                    }
                }
            }


            //도로맵 배치
            for (int i = 0; i < nodeRoadMap[0].Length; i++)
            {
                for (int j = 0; j < nodeRoadMap[0][0].Length; j++)
                {
                    // A horizontal road piece sits on the x edge at row i, centred on cell j along
                    // z.
                    if (nodeRoadMap[0][i][j] > 0)
                    {
                        //가로 도로가 있습니다

                        Vector3 roadPos = Vector3.zero;
                        roadPos.x = nodeMapPixelLength * i;
                        roadPos.z = nodeMapPixelLength * (j + 0.5f);
                        roadPos += finalNodePos;
                        

                        GameObject roadMapObj = Instantiate(roadObj, roadPos, transform.rotation);
                        // The width grows with the road weight; for example, weight 2 gives 2 * 3
                        // + 1 = 7.
                        roadMapObj.transform.localScale = new Vector3(nodeRoadMap[0][i][j] * 3 + 1, 0.5f, nodeMapPixelLength);
                    }

                    // A vertical road piece is centred on cell i along x and sits on the z edge at
                    // column j.
                    if (nodeRoadMap[1][i][j] > 0)
                    {
                        //세로 도로가 있습니다

                        Vector3 roadPos = Vector3.zero;
                        roadPos.x = nodeMapPixelLength * (i + 0.5f);
                        roadPos.z = nodeMapPixelLength * j;
                        roadPos += finalNodePos;

                        GameObject roadMapObj = Instantiate(roadObj, roadPos, transform.rotation);
                        // Slightly taller than the horizontal piece, at 0.55 against 0.5.
                        roadMapObj.transform.localScale = new Vector3(nodeMapPixelLength, 0.55f, nodeRoadMap[1][i][j] * 3 + 1);
                    }
                }
            }
        }
    }

    private void SetWeight4(Vector2Int centerPos)
    {
        // The centre is set without a bounds check, while the four neighbours pass through
        // SetWeight3, which checks its own bounds.
        cityNodes[GetNodeIndex(centerPos)].SetWeight(4);

        SetWeight3(centerPos + new Vector2Int(-1, 0));
        SetWeight3(centerPos + new Vector2Int(1, 0));
        SetWeight3(centerPos + new Vector2Int(0, -1));
        SetWeight3(centerPos + new Vector2Int(0, 1));
    }

    private void SetWeight3(Vector2Int centerPos)
    {
        // Positions off the grid are ignored, so rays near the edge leave their outer marks out.
        if (!CheckNodeExist(centerPos)) return;
        cityNodes[GetNodeIndex(centerPos)].SetWeight(3);

        SetWeight2(centerPos + new Vector2Int(-1, 0));
        SetWeight2(centerPos + new Vector2Int(1, 0));
        SetWeight2(centerPos + new Vector2Int(0, -1));
        SetWeight2(centerPos + new Vector2Int(0, 1));
    }

    private void SetWeight2(Vector2Int centerPos)
    {
        if (!CheckNodeExist(centerPos)) return;
        cityNodes[GetNodeIndex(centerPos)].SetWeight(2);

        // Each in-grid neighbour is raised to at least 1, without spreading any further.
        if (CheckNodeExist(centerPos + new Vector2Int(-1, 0))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(-1, 0))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(1, 0))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(1, 0))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(0, -1))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(0, -1))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(0, 1))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(0, 1))].SetWeight(1);
    }

    //Set Mass Map functions

    private float GetMass(int weight, float distance)
    {
        float val = 0;
        // The slope depends on the weight: 4, 2, 1 or 0.5 times (1 - distance), and any other
        // weight gives 0.
        switch (weight)
        {
            case 4:
                val = 4f * (1f - distance);
                break;
            case 3:
                val = 2f * (1f - distance);
                break;
            case 2:
                val = 1f * (1f - distance);
                break;
            case 1:
                val = 0.5f * (1f - distance);
                break;
        }

        // The result is clamped to 0..1 so it can serve as the chance of keeping a building.
        if (val > 1)
        {
            val = 1;
        }
        if (val < 0)
        {
            val = 0;
        }

        return val;
    }

    private float GetHeight(int weight, float distance)
    {
        // Uses the same slopes as GetMass but has no upper cap, so weight 4 at distance 0 gives
        // 4.1.
        float val = 0;
        switch (weight)
        {
            case 4:
                val = 4f * (1f - distance);
                break;
            case 3:
                val = 2f * (1f - distance);
                break;
            case 2:
                val = 1f * (1f - distance);
                break;
            case 1:
                val = 0.5f * (1f - distance);
                break;
        }
        if (val < 0)
        {
            val = 0;
        }
        // The +0.1 floor means a corner of weight 0, or one too far away, still yields 0.1.
        return val + 0.1f;
    }

    private int GetNodeIndex(Vector2Int pos)
    {
        // For example, (4,4) with cityLength 9 gives 40. The method does no bounds check, so
        // callers check with CheckNodeExist first.
        return (pos.x * cityLength) + pos.y;
    }

    private Vector2Int GetNodeXY(int index)
    {
        // The inverse of GetNodeIndex: 40 gives (40 / 9, 40 % 9) = (4,4).
        int indexX = index / cityLength;
        int indexY = index % cityLength;
        return new Vector2Int(indexX, indexY);
    }

    private bool CheckNodeExist(Vector2Int pos)
    {
        // True only when both coordinates lie in 0..cityLength-1.
        if (pos.x >= 0 && pos.x < cityLength && pos.y >= 0 && pos.y < cityLength)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
