/*
 * Supplies shared helpers: Perlin noise read from one of several offset origins, one per map ID,
 * and a weighted random index picker. Start must build the origin list before GeneratePerlinNoise
 * is called.
 */
using UnityEngine;

public class CustomMethods : MonoBehaviour
{
    [Header("Perlin Noise")]
    public int intPointCount;

    // Private values
    Vector2[] initPosList;

    //----------------------------------------

    private void Start()
    {
        initPosList = new Vector2[intPointCount];
        for(int i=0;i< intPointCount; i++)
        {
            // Map i starts at (800i, 800i), so map 2 reads the noise field around (1600, 1600).
            initPosList[i] = Vector2.one * 800 * i;
        }
    }

    public float GeneratePerlinNoise(Vector2 currentPos, int mapID, Vector2 noiseScale)
    {
        // Clump id to avoid errors
        mapID = Mathf.Max(0, Mathf.Min(mapID, initPosList.Length - 1));
        return Mathf.PerlinNoise(initPosList[mapID].x + noiseScale.x * currentPos.x, initPosList[mapID].y + noiseScale.y * currentPos.y);
    }

    public float GeneratePerlinNoise(float x, float y, int mapID, Vector2 noiseScale)
    {
        return GeneratePerlinNoise(new Vector2(x, y), mapID, noiseScale);
    }

    // For arrays
    public static int WeightedRandom(float[] weights)
    {
        float sum = 0;
        foreach (float weight in weights)
        {
            sum += weight;
        }

        // random float
        float randomNumber = Random.Range(0f, sum);

        // Weights {1, 3} give a sum of 4: a roll in [0, 1] picks 0 and a roll in (1, 4] picks 1,
        // with boundary rolls going to the lower index. An empty array returns -1.
        float currSum = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (randomNumber >= currSum && randomNumber <= currSum + weights[i])
                return i;
            currSum += weights[i];
        }
        return -1;
    }
}
