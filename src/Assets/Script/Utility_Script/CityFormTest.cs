/*
 * Generates a test city layout on a grid of nodes and fills it with block models. Start gives
 * every node a weight from 0 to 4 from several marks: one station per quadrant, the stations' mean
 * as the centre, and grid paths from each station to that centre. Each mark also raises the
 * neighbours to lower weights. Each node is then treated as the low corner of a cell, and the four
 * corner weights are blended into per-pixel mass and height maps. A marker prefab is placed for
 * the node's weight, and blocks are spawned per pixel with chance and height taken from the height
 * map.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityFormTest : MonoBehaviour
{
    /// <summary>
    /// A flat list indexed by GetNodeIndex: x-major, with citySize.y nodes per column.
    /// </summary>
    private List<CityNode> cityNodes = new List<CityNode>();
    public Vector2Int citySize;
    public int nodeMapPixel;
    public int sideDistance;
    public float plainMultiplier;
    public float heightMultiplier;
    public GameObject lv1NodeObj;
    public GameObject lv2NodeObj;
    public GameObject lv3NodeObj;
    public GameObject lv4NodeObj;
    public GameObject massMapObj;

    // Start is called before the first frame update
    void Start()
    {
        //initialize
        for (int i = 0; i < citySize.x * citySize.y; i++)
        {
            cityNodes.Add(new CityNode(0, CityNodeTypes.none, nodeMapPixel));
        }

        //random & distribute node
        var quarter = new Vector2Int(citySize.x / 2, citySize.y / 2);
        var quarterUpsideX = new List<int>();
        var quarterDownsideX = new List<int>();
        var quarterUpsideY = new List<int>();
        var quarterDownsideY = new List<int>();
        // The four lists hold the x and y values below and above the middle, leaving out
        // sideDistance cells at each border; with citySize 20×20 and sideDistance 3 the low halves
        // are 3–9 and the high halves 10–16.
        for (int i = sideDistance; i < quarter.x; i++)
        {
            quarterUpsideX.Add(i);
        }
        for (int i = quarter.x; i < citySize.x - sideDistance; i++)
        {
            quarterDownsideX.Add(i);
        }
        for (int i = sideDistance; i < quarter.y; i++)
        {
            quarterUpsideY.Add(i);
        }
        for (int i = quarter.y; i < citySize.y - sideDistance; i++)
        {
            quarterDownsideY.Add(i);
        }

        //random location of station
        var nodeCenters = new Vector2Int[4];
        // Each list is drawn from twice and the drawn value removed, so each needs at least two
        // entries, and two stations sharing a half never share that coordinate. Stations 0 to 3
        // take the quadrants low/low, low x/high y, high/high and high x/low y.
        var roll = Random.Range(0, quarterUpsideX.Count);
        var rollY = Random.Range(0, quarterUpsideY.Count);
        var tempPosX = quarterUpsideX[roll];
        var tempPosY = quarterUpsideY[rollY];
        quarterUpsideX.RemoveAt(roll);
        quarterUpsideY.RemoveAt(rollY);
        nodeCenters[0] = new Vector2Int(tempPosX, tempPosY);
        roll = Random.Range(0, quarterUpsideX.Count);
        rollY = Random.Range(0, quarterDownsideY.Count);
        tempPosX = quarterUpsideX[roll];
        tempPosY = quarterDownsideY[rollY];
        quarterUpsideX.RemoveAt(roll);
        quarterDownsideY.RemoveAt(rollY);
        nodeCenters[1] = new Vector2Int(tempPosX, tempPosY);
        roll = Random.Range(0, quarterDownsideX.Count);
        rollY = Random.Range(0, quarterDownsideY.Count);
        tempPosX = quarterDownsideX[roll];
        tempPosY = quarterDownsideY[rollY];
        quarterDownsideX.RemoveAt(roll);
        quarterDownsideY.RemoveAt(rollY);
        nodeCenters[2] = new Vector2Int(tempPosX, tempPosY);
        roll = Random.Range(0, quarterDownsideX.Count);
        rollY = Random.Range(0, quarterUpsideY.Count);
        tempPosX = quarterDownsideX[roll];
        tempPosY = quarterUpsideY[rollY];
        quarterDownsideX.RemoveAt(roll);
        quarterUpsideY.RemoveAt(rollY);
        nodeCenters[3] = new Vector2Int(tempPosX, tempPosY);

        var meanX = Vector2Int.zero;
        foreach (var item in nodeCenters)
        {
            meanX += item;
            // SetWeight3 gives the station 3, its four neighbours 2 and theirs 1.
            SetWeight3(item);
        }
        // Integer mean of the four centres; it lies within the stations' range, so it is inside
        // the grid, which SetWeight4 needs because it does not check bounds itself.
        meanX.x = meanX.x / nodeCenters.Length;
        meanX.y = meanX.y / nodeCenters.Length;
        SetWeight4(meanX);

        for (int i = 0; i < nodeCenters.Length; i++)
        {
            var currentStation = nodeCenters[i];
            // Each station walks one cell at a time to the mean: first raising x, then raising y,
            // then lowering x, then lowering y. From (3,12) to a mean of (8,8) it goes five cells
            // in +x, then four in −y. Every cell left behind becomes at least 2 and its neighbours
            // at least 1; the mean already holds 4.
            while (currentStation != meanX)
            {
                SetWeight2(currentStation);
                if (currentStation.x < meanX.x)
                {
                    currentStation.x += 1;
                }
                else if (currentStation.y < meanX.y)
                {
                    currentStation.y += 1;
                }
                else if (currentStation.x > meanX.x)
                {
                    currentStation.x -= 1;
                }
                else if (currentStation.y > meanX.y)
                {
                    currentStation.y -= 1;
                }
            }
        }

        var random = new Vector2(Random.Range(0.00f, 1000.00f), Random.Range(0.00f, 1000.00f));
        for (int i = 0; i < cityNodes.Count; i++)
        {
            var tempMassMap = cityNodes[i].massMap;
            var tempHeightMap = cityNodes[i].heightMap;
            // nodeMapPixel must be at least 1, since the first row's length sets the pixel size in
            // the 0–1 cell space.
            float unitPixel = 1f / tempMassMap[0].Length;

            // The node and its neighbours at +x, +y and +x+y are the cell's corners, matching the
            // corner offsets used in the pixel loop.
            var housingCorner = new Vector2Int[] { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(0, 1), new Vector2Int(1, 1), };
            var tempNodes = new CityNode[4];
            var containedNone = true;
            var continued = false;
            for (int j = 0; j < tempNodes.Length; j++)
            {
                var xy = GetNodeXY(i) + housingCorner[j];
                // Nodes on the top x or y edge have no full cell and are skipped, as are cells
                // whose four corners are all weight 0.
                if (!CheckNodeExist(xy))
                {
                    continued = true;
                    break;
                }
                tempNodes[j] = cityNodes[GetNodeIndex(xy)];
                if (tempNodes[j].nodeWeight != 0)
                {
                    containedNone = false;
                }
            }
            if (continued)
            {
                continue;
            }
            if (containedNone)
            {
                continue;
            }
            for (int j = 0; j < tempMassMap.Length; j++)
            {
                for (int k = 0; k < tempMassMap[j].Length; k++)
                {
                    float pickMass = 0;
                    float pickHeight = 0;
                    for (int c = 0; c < tempNodes.Length; c++)
                    {
                        // Pixel centres spread over the unit cell, e.g. with nodeMapPixel 4 they
                        // fall at 0.125, 0.375, 0.625 and 0.875.
                        var currentPixel = new Vector2(j + 0.5f, k + 0.5f) * unitPixel;
                        Vector2 vector = currentPixel - housingCorner[c];
                        var delta = vector.magnitude;
                        // Falloff uses the Manhattan distance, from 0 at a corner to 2 at the
                        // opposite corner.
                        var slopeDelta = Mathf.Abs(vector.x) + Mathf.Abs(vector.y);
                        float mass = GetMass(tempNodes[c].nodeWeight, slopeDelta);
                        float height = GetHeight(tempNodes[c].nodeWeight, slopeDelta);
                        // Each pixel keeps the strongest mass and the greatest height among the
                        // four corners.
                        if (mass > pickMass)
                        {
                            pickMass = mass;
                        }
                        if (height > pickHeight)
                        {
                            pickHeight = height;
                        }
                    }
                    tempMassMap[j][k] = pickMass;
                    tempHeightMap[j][k] = pickHeight;
                }
            }
            // Mass is stored on the node; the spawning below reads only the height map.
            cityNodes[i].massMap = tempMassMap;
            cityNodes[i].heightMap = tempHeightMap;

            GameObject obj = null;
            // The marker follows the node's own weight, not its cell's corners; weight 0 places
            // none.
            switch (cityNodes[i].nodeWeight)
            {
                case 1:
                    obj = lv1NodeObj;
                    break;
                case 2:
                    obj = lv2NodeObj;
                    break;
                case 3:
                    obj = lv3NodeObj;
                    break;
                case 4:
                    obj = lv4NodeObj;
                    break;
            }
            var nodePos = GetNodeXY(i);
            var nodeCenterReal = transform.position + new Vector3(nodePos.x, 0, nodePos.y) * plainMultiplier;
            if (obj != null)
            {
                Instantiate(obj, nodeCenterReal, transform.rotation);
            }
            for (int j = 0; j < tempMassMap.Length; j++)
            {
                for (int k = 0; k < tempMassMap[j].Length; k++)
                {
                    // The spawn chance equals the height, so pixels at the 0.1 floor spawn about
                    // one time in ten and heights of 1 or more always spawn.
                    if(Random.Range(0.00f, 1.00f) > tempHeightMap[j][k])
                    {
                        continue;
                    }
                    var modelPos = nodeCenterReal + new Vector3(j + 0.5f, 0, k + 0.5f) * unitPixel * plainMultiplier;
                    if(tempHeightMap[j][k] <= 1f)
                    {
                        modelPos += Vector3.up * tempHeightMap[j][k] * heightMultiplier;
                    }
                    else
                    {
                        // Above 1 the height grows with the 1.5 power, so a weight-4 corner's 4.1
                        // becomes about 8.3 before heightMultiplier.
                        modelPos += Vector3.up * Mathf.Pow(tempHeightMap[j][k], 1.5f) * heightMultiplier;
                    }
                    // The raised offset is scaled by a random 0.8–1 factor and halved, and the y
                    // scale below is twice that offset, so a one-unit-tall model with a centred
                    // pivot stands on this object's y. E.g. height 4.1, heightMultiplier 10 and
                    // factor 0.9 put the centre 37.4 up and make the block 74.7 tall.
                    modelPos.y = transform.position.y + (modelPos.y - transform.position.y) * Random.Range(0.8f, 1f) / 2;
                    var temp = Instantiate(massMapObj, modelPos, transform.rotation);
                    temp.transform.localScale = new Vector3(8, (temp.transform.position.y - transform.position.y) * 2, 8);
                }
            }

        }
    }

    /// <summary>
    /// Marks the centre 4 and applies a full SetWeight3 pattern to each neighbour, which checks its
    /// own bounds.
    /// </summary>
    private void SetWeight4(Vector2Int centerPos)
    {
        cityNodes[GetNodeIndex(centerPos)].SetWeight(4);
        SetWeight3(centerPos + new Vector2Int(-1, 0));
        SetWeight3(centerPos + new Vector2Int(+1, 0));
        SetWeight3(centerPos + new Vector2Int(0, -1));
        SetWeight3(centerPos + new Vector2Int(0, +1));
    }

    private void SetWeight3(Vector2Int centerPos)
    {
        if (!CheckNodeExist(centerPos)) return;
        cityNodes[GetNodeIndex(centerPos)].SetWeight(3);
        SetWeight2(centerPos + new Vector2Int(-1, 0));
        SetWeight2(centerPos + new Vector2Int(+1, 0));
        SetWeight2(centerPos + new Vector2Int(0, -1));
        SetWeight2(centerPos + new Vector2Int(0, +1));
    }

    private void SetWeight2(Vector2Int centerPos)
    {
        if (!CheckNodeExist(centerPos)) return;
        cityNodes[GetNodeIndex(centerPos)].SetWeight(2);
        // Neighbours outside the grid are skipped one by one.
        if (CheckNodeExist(centerPos + new Vector2Int(-1, 0))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(-1, 0))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(+1, 0))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(+1, 0))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(0, -1))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(0, -1))].SetWeight(1);
        if (CheckNodeExist(centerPos + new Vector2Int(0, +1))) cityNodes[GetNodeIndex(centerPos + new Vector2Int(0, +1))].SetWeight(1);
    }

    /// <summary>
    /// Linear falloff with a base per weight, clamped to 0–1: weight 2 at distance 0.5 gives 0.375
    /// + 0.45 = 0.825, weight 4 stays at 1 out to distance 1, and any other weight gives 0.
    /// </summary>
    private float GetMass(int weight, float distance)
    {
        float result = 0;
        switch (weight)
        {
            case 4:
                result = 0.75f * (1 - distance) + 1f;
                break;
            case 3:
                result = 0.75f * (1 - distance) + 0.75f;
                break;
            case 2:
                result = 0.75f * (1 - distance) + 0.45f;
                break;
            case 1:
                result = 0.75f * (1 - distance) + 0.15f;
                break;
        }
        if (result > 1)
        {
            result = 1;
        }
        if (result < 0)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Peaks of 4, 2, 1 or 0.5 for weights 4 to 1 at distance 0, falling to 0 at distance 1 and
    /// never below it; the added 0.1 gives every pixel of a processed cell a height of at least
    /// 0.1, and weight 0 gives exactly 0.1.
    /// </summary>
    private float GetHeight(int weight, float distance)
    {
        float result = 0;
        switch (weight)
        {
            case 4:
                result = 4f * (1 - distance);
                break;
            case 3:
                result = 2f * (1 - distance);
                break;
            case 2:
                result = 1f * (1 - distance);
                break;
            case 1:
                result = 0.5f * (1 - distance);
                break;
        }
        if (result < 0)
        {
            result = 0;
        }
        return result + 0.1f;
    }

    /// <summary>
    /// With citySize.y 20, (3,5) maps to 65, and GetNodeXY(65) returns (3,5).
    /// </summary>
    private int GetNodeIndex(Vector2Int pos)
    {
        return pos.x * citySize.y + pos.y;
    }

    private Vector2Int GetNodeXY(int index)
    {
        int x = index / citySize.y;
        int y = index % citySize.y;
        return new Vector2Int(x, y);
    }

    private bool CheckNodeExist(Vector2Int pos)
    {
        if (pos.x < 0 || pos.x >= citySize.x || pos.y < 0 || pos.y >= citySize.y)
        {
            return false;
        }
        return true;
    }

    private class CityNode
    {
        public int nodeWeight;
        public CityNodeTypes nodeType;
        public float[][] massMap;
        public float[][] heightMap;

        /// <summary>
        /// Each node owns zero-filled mapSize × mapSize mass and height arrays.
        /// </summary>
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
                    massMap[i][j] = 0f;
                    heightMap[i][j] = 0f;
                }
            }
        }

        /// <summary>
        /// Weights only rise, so the final weight is the largest mark and the order of marking does
        /// not matter.
        /// </summary>
        public void SetWeight(int weight)
        {
            if (weight > nodeWeight)
            {
                nodeWeight = weight;
            }
        }
    }
    private enum CityNodeTypes
    {
        none
    }
}
