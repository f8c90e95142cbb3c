/*
 * Grows a branching lightning-bolt shape as children of this object. Start places one upward root
 * branch and runs BoltBranchExpand on it. Each branch stretches to boltBranchLength, waits
 * boltSleepTime, adds a leaf at its tip when shallow, then spawns child branches from its tip one
 * at a time. Each child runs its own coroutine with a smaller depth, so the bolt grows outward
 * over time and ends once every branch reaches depth 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoltExplosionLife : MonoBehaviour
{
    public float lifeTime;
    public float explosionTime;
    public float explosionRadius;
    public float explosionForce;
    public string[] forceTags;
    public int boltStartBranch;
    public float boltErrorRadius;
    public Vector2Int boltDepthRange;
    public Vector2Int boltChildRange;
    public float boltBranchLength;
    public float boltSleepTime;
    public GameObject boltLeaf;
    public GameObject boltBranch;    
    float timePass;

    // Start is called before the first frame update
    void Start()
    {
        timePass = 0;
        InitSingleBranch();
    }


    void InitSingleBranch()
    {
        GameObject branchObj = Instantiate(boltBranch, this.transform.position, Quaternion.LookRotation(Vector3.up));
        branchObj.transform.SetParent(this.gameObject.transform);
        // The int Random.Range excludes its maximum, so a range of (3, 6) gives depth 3, 4 or 5.
        int depth = Random.Range(boltDepthRange.x, boltDepthRange.y);
        StartCoroutine(BoltBranchExpand(branchObj, depth));
    }
    /// <summary>
    /// Spreads boltStartBranch branches evenly. Each branch draws an unused slice of 360 degrees
    /// for each Euler axis, so no two branches share a slice on any axis.
    /// </summary>
    void InitBranch()
    {
        List<int> xPool = new List<int>();
        List<int> yPool = new List<int>();
        List<int> zPool = new List<int>();
        for (int i = 0; i < boltStartBranch; i++)
        {
            xPool.Add(i);
            yPool.Add(i);
            zPool.Add(i);
        }
        for (int i = 0; i < boltStartBranch; i++)
        {
            int a = Random.Range(0, xPool.Count);
            int b = Random.Range(0, yPool.Count);
            int c = Random.Range(0, zPool.Count);
            int x = xPool[a];
            int y = yPool[b];
            int z = zPool[c];
            xPool.RemoveAt(a);
            yPool.RemoveAt(b);
            zPool.RemoveAt(c);
            // For example, 4 branches give 90-degree slices. Slice 1 picks an angle in [90, 180),
            // and subtracting 180 gives [-90, 0).
            float unit = 360f / boltStartBranch;
            Vector3 errorVector = new Vector3(Random.Range(x * unit, (x + 1) * unit) - 180, Random.Range(y * unit, (y + 1) * unit) - 180, Random.Range(z * unit, (z + 1) * unit) - 180);
            GameObject branchObj = Instantiate(boltBranch, this.transform.position, Quaternion.Euler(errorVector));
            branchObj.transform.SetParent(this.gameObject.transform);
            int depth = Random.Range(boltDepthRange.x, boltDepthRange.y);
            StartCoroutine(BoltBranchExpand(branchObj, depth));
        }
    }

    IEnumerator BoltBranchExpand(GameObject branch, int depth)
    {
        Vector3 newScale = branch.transform.localScale;
        newScale.z = boltBranchLength;
        branch.transform.localScale = newScale;
        yield return new WaitForSeconds(boltSleepTime);
        // Leaves appear on the last levels (depth 2 and below), before the depth check below stops
        // any further growth.
        if (depth <= 2)
        {
            GameObject leaf = Instantiate(boltLeaf, branch.transform.position + branch.transform.forward * boltBranchLength, Quaternion.LookRotation(Vector3.forward));
            leaf.transform.SetParent(this.gameObject.transform);
        }
        if (depth <= 0)
        {
            yield break;
        }
        // The maximum is excluded, so (1, 4) gives 1 to 3 children.
        int branchCount = Random.Range(boltChildRange.x, boltChildRange.y);
        for (int i = 0; i < branchCount; i++)
        {
            Vector3 forwardPoint = branch.transform.position + branch.transform.forward; // 往前的子彈飛行距離的結果
            float angleUnit = 360f / branchCount;
            // Each child gets its own sector of the circle. With 3 children the sectors are 0–120,
            // 120–240 and 240–360 degrees, so children fan out around the parent's axis.
            float errorAngle = Random.Range(angleUnit * i, angleUnit * (i + 1));
            Vector3 errorVector = Mathf.Sin(errorAngle * Mathf.Deg2Rad) * branch.transform.up * boltErrorRadius + Mathf.Cos(errorAngle * Mathf.Deg2Rad) * branch.transform.right * boltErrorRadius;
            // The sideways offset is 0.5 to 1 times boltErrorRadius, applied to a point one unit
            // ahead. With radius 1, children bend between about 26.6 and 45 degrees from the
            // parent.
            Vector3 forcedPoint = forwardPoint + errorVector * Random.Range(0.5f, 1f);
            Vector3 forcedDirection = Vector3.Normalize(forcedPoint - branch.transform.position);//完成的方向
            GameObject thisBranch = Instantiate(boltBranch, branch.transform.position + branch.transform.forward * boltBranchLength, Quaternion.LookRotation(forcedDirection));
            thisBranch.transform.SetParent(this.gameObject.transform);
            // Gives a depth from depth/2 up to depth - 1, always smaller. Depth 5 gives 2–4, and
            // depth 1 gives 0, so recursion always ends.
            int newDepth = Random.Range(depth /2, depth);
            StartCoroutine(BoltBranchExpand(thisBranch, newDepth));
            // Children are spawned one per boltSleepTime, so the bolt visibly grows.
            yield return new WaitForSeconds(boltSleepTime);
        }
    }
}
