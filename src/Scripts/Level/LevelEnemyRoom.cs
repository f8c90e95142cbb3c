/*
 * Builds a combat room that locks its openings while enemies live, spawns waves and reopens once
 * they are gone. GenerateBaseColi sizes gate meshes onto the inherited gate colliders, and
 * PostBuild adds one random decoration layout and the first wave. When the player enters an
 * uncleared room, all sides lock and the gates rise. OnUpdate polls the tracked enemies and spawns
 * further waves while waveCount allows. On clearing, it drops a chest and lowers the gates, which
 * reopens the sides that have routes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEnemyRoom : LevelBasicRoom
{
    /// <summary>
    /// Indexed by levelID - 1, so it needs an entry for each level that uses this room.
    /// </summary>
    public DifficultyCard[] difficulties;
    /// <summary>
    /// Total waves. With 3, there is the PostBuild wave, then new waves when the count drops to 2
    /// and to 1, and the room clears at 0; a value of 0 or 1 gives a single wave.
    /// </summary>
    public int waveCount;
    /// <summary>
    /// Every enemy spawned across all waves; entries are never removed, and null or 'Dead'-tagged
    /// ones count as gone.
    /// </summary>
    [HideInInspector]
    public List<GameObject> currentEnemies;
    /// <summary>
    /// Once true, OnUpdate stops polling and OnPlayerEnter no longer locks the room.
    /// </summary>
    [HideInInspector]
    public bool isCleared;

    public GameObject gateWest, gateEast, gateNorth, gateSouth;
    /// <summary>
    /// Gate y scales: open is the height set at build and close is the raised height; gateCloseTime
    /// is the seconds one full move takes.
    /// </summary>
    public float gateOpenHeight;
    public float gateCloseHeight;
    public float gateCloseTime;

    /// <summary>
    /// Order must match the weight indices in CreateDecorates, because the chosen index is cast to
    /// this enum; None has no weight there.
    /// </summary>
    enum DecorateType
    {
        Crete_Surround,
        Crete_Corner,
        Crete_Middle,
        TrapSurround,
        None
    }

    public override void GenerateBaseColi()
    {
        base.GenerateBaseColi();

        float routeLength = controllerScript.routeWidth;
        // Gate meshes are one cell thick, routeWidth cells wide and start at the open height,
        // centred on the gate colliders, so this must run after the base call positions those
        // colliders.
        Vector3 scale = new Vector3(unitLength, gateOpenHeight, routeLength * unitLength);
        gateWest.transform.localScale = scale;
        gateWest.transform.localPosition = gateWestColi.transform.localPosition;
        gateEast.transform.localScale = scale;
        gateEast.transform.localPosition = gateEastColi.transform.localPosition;

        scale = new Vector3(routeLength * unitLength, gateOpenHeight, unitLength);
        gateSouth.transform.localScale = scale;
        gateSouth.transform.localPosition = gateSouthColi.transform.localPosition;
        gateNorth.transform.localScale = scale;
        gateNorth.transform.localPosition = gateNorthColi.transform.localPosition;

        // Close route
        if (!routeWest)
        {
            // Sides without a route hide their gate mesh; their gate collider is already active
            // from the base call.
            gateWest.SetActive(false);
        }

        if (!routeEast)
        {
            gateEast.SetActive(false);
        }

        if (!routeSouth)
        {
            gateSouth.SetActive(false);
        }

        if (!routeNorth)
        {
            gateNorth.SetActive(false);
        }
    }

    public override void PostBuild()
    {
        base.PostBuild();

        CreateDecorates();
        CreateTroop();
    }


    void CreateDecorates()
    {
        float[] possibilities = new float[4];
        possibilities[0] = 1;      //DecorateType.Crete_Surround
        possibilities[1] = 1;      //DecorateType.Crete_Corner
        possibilities[2] = 1;      //DecorateType.Crete_Middle
        possibilities[3] = 1;      //DecorateType.TrapSurround

        // All four weights are equal, and the returned index is cast straight to DecorateType.
        var type = (DecorateType)CustomMethods.WeightedRandom(possibilities);

        switch (type)
        {
            case DecorateType.Crete_Surround:
                Decorates_Crete_Surround();
                break;
            case DecorateType.Crete_Corner:
                Decorates_Crete_Cornor();
                break;
            case DecorateType.Crete_Middle:
                Decorates_Crete_Middle();
                break;
            case DecorateType.TrapSurround:
                Decorates_Trap_Surround();
                break;
        }

    }
    /// <summary>
    /// Ring of decorateList[0] two cells in from the floor edge. The rows take the corners, so the
    /// columns start at 3; a 10 by 10 room gets 6 + 6 + 4 + 4 = 20 pieces.
    /// </summary>
    void Decorates_Crete_Surround()
    {
        for (int cnt = 2; cnt < RoomSize.x - 2; cnt++)
        {
            var t = Instantiate(controllerScript.decorateList[0], UseRealPos(cnt, RoomSize.y - 3), transform.rotation);
            t.transform.SetParent(decorates.transform);

            t = Instantiate(controllerScript.decorateList[0], UseRealPos(cnt, 2), transform.rotation);
            t.transform.SetParent(decorates.transform);
        }
        for (int cnt = 3; cnt < RoomSize.y - 3; cnt++)
        {
            var t = Instantiate(controllerScript.decorateList[0], UseRealPos(RoomSize.x - 3, cnt), transform.rotation);
            t.transform.SetParent(decorates.transform);

            t = Instantiate(controllerScript.decorateList[0], UseRealPos(2, cnt), transform.rotation);
            t.transform.SetParent(decorates.transform);
        }
    }
    /// <summary>
    /// Keeps only cells outside the middle half on both axes, which leaves four corner blocks;
    /// cells also in the outer eighth on both axes get decorateList[1]. In a 20 by 20 room the
    /// blocks span indices 0-4 and 15-19, and the outer eighth is below 2 or at least 17 (140 / 8
    /// rounds down), so the north-east corner gets 9 of those pieces and the south-west gets 4.
    /// </summary>
    void Decorates_Crete_Cornor()
    {
        int routeLength = controllerScript.routeWidth;
        for (int cnt = 0; cnt < RoomSize.x; cnt++)
        {
            for (int c = 0; c < RoomSize.y; c++)
            {
                if (cnt >= RoomSize.x / 4 && cnt < RoomSize.x * 3 / 4)
                    continue;
                if (c >= RoomSize.y / 4 && c < RoomSize.y * 3 / 4)
                    continue;

                GameObject t = null;

                if ((cnt < RoomSize.x / 8 || cnt >= RoomSize.x * 7 / 8) && (c < RoomSize.y / 8 || c >= RoomSize.y * 7 / 8))
                    t = controllerScript.decorateList[1];
                else t = controllerScript.decorateList[0];
                t = Instantiate(t, UseRealPos(cnt, c), transform.rotation);
                t.transform.SetParent(decorates.transform);
            }
        }
    }
    /// <summary>
    /// Fills the middle third with decorateList[0], [1] or [2], weighted 3, 2 and 1. A 20 by 20
    /// room covers indices 6 to 12 on each axis (40 / 3 = 13, exclusive), which is 49 cells.
    /// </summary>
    void Decorates_Crete_Middle()
    {
        for (int cnt = RoomSize.x / 3; cnt < RoomSize.x * 2 / 3; cnt++)
        {
            for (int c = RoomSize.y / 3; c < RoomSize.y * 2 / 3; c++)
            {
                GameObject t = null;

                float[] possibilities = new float[3];
                possibilities[0] = 3;       //Crete Low
                possibilities[1] = 2;       //Crete Medium
                possibilities[2] = 1;       //Crete High

                switch (CustomMethods.WeightedRandom(possibilities))
                {
                    case 0:
                        t = controllerScript.decorateList[0];
                        break;
                    case 1:
                        t = controllerScript.decorateList[1];
                        break;
                    case 2:
                        t = controllerScript.decorateList[2];
                        break;
                }
                t = Instantiate(t, UseRealPos(cnt, c), transform.rotation);
                t.transform.SetParent(decorates.transform);
            }
        }
    }
    /// <summary>
    /// Places decorateList[4] on the outermost ring of cells, including the cells at openings; the
    /// columns skip the corners already filled by the rows, so a 10 by 10 room gets 36 traps.
    /// </summary>
    void Decorates_Trap_Surround()
    {
        for (int cnt = 0; cnt < RoomSize.x; cnt++)
        {
            var t = Instantiate(controllerScript.decorateList[4], UseRealPos(cnt, RoomSize.y - 1), transform.rotation);
            t.transform.SetParent(decorates.transform);

            t = Instantiate(controllerScript.decorateList[4], UseRealPos(cnt, 0), transform.rotation);
            t.transform.SetParent(decorates.transform);
        }
        for (int cnt = 1; cnt < RoomSize.y - 1; cnt++)
        {
            var t = Instantiate(controllerScript.decorateList[4], UseRealPos(RoomSize.x - 1, cnt), transform.rotation);
            t.transform.SetParent(decorates.transform);

            t = Instantiate(controllerScript.decorateList[4], UseRealPos(0, cnt), transform.rotation);
            t.transform.SetParent(decorates.transform);
        }
    }
    void CreateTroop()
    {
        // levelID 1 reads difficulties[0].
        int currentLevel = controllerScript.levelID - 1;

        // One enemy per 50 cells, rounded down: 10 by 10 gives 2, 20 by 20 gives 8 and 28 by 28
        // gives 15.
        int range = (int)(RoomSize.x * RoomSize.y / 50.0f);
        for (int cnt = 0; cnt < range; cnt++)
        {
            // Each enemy gets a random cell, and cells can repeat; the spawnLight is left
            // unparented and untracked.
            int randX = Random.Range(0, RoomSize.x);
            int randY = Random.Range(0, RoomSize.y);
            Vector3 spawnPos = UseRealPos(randX, randY);
            GameObject t = Instantiate(controllerScript.spawnLight, spawnPos, transform.rotation);
            // enemyRates picks an index into enemies, so the two arrays must line up. Enemies sit
            // under decorates, so deactivating decorates also deactivates them.
            t = Instantiate(difficulties[currentLevel].enemies[CustomMethods.WeightedRandom(difficulties[currentLevel].enemyRates)], spawnPos, transform.rotation);
            t.transform.SetParent(decorates.transform);
            currentEnemies.Add(t);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (!isCleared)
        {
            // True while any tracked enemy is still alive, meaning the room is not clear.
            bool tempClear = false;
            foreach (var enemy in currentEnemies)
            {
                if (enemy && !enemy.CompareTag("Dead"))
                {
                    tempClear = true;
                    break;
                }
            }
            if (!tempClear)
            {
                // A wave has ended. Another spawns while the count stays above zero, which keeps
                // the room uncleared this frame.
                waveCount--;
                if (waveCount > 0)
                {
                    tempClear = true;
                    CreateTroop();
                }
            }

            isCleared = !tempClear;
            if (isCleared)
            {
                // The reward is a chest at a random cell under colis. StopAllCoroutines halts a
                // closing animation that is still running before the gates open.
                int randX = Random.Range(0, RoomSize.x);
                int randY = Random.Range(0, RoomSize.y);
                Vector3 spawnPos = UseRealPos(randX, randY);
                GameObject t = Instantiate(controllerScript.spawnLight, spawnPos, transform.rotation);
                t = Instantiate(controllerScript.chestNormal, spawnPos, transform.rotation);
                t.transform.SetParent(colis.transform);
                StopAllCoroutines();
                StartCoroutine(GateOpenCoro());
            }
        }
    }

    public override void OnPlayerEnter(Collider other)
    {
        base.OnPlayerEnter(other);

        // Locks every side: gate colliders on and flanks off. Sides without routes were already
        // set this way, so only the open sides change.
        if (!isCleared)
        {
            gateWestColi.SetActive(true);
            coliWest.SetActive(false);
            coliWest2.SetActive(false);

            gateEastColi.SetActive(true);
            coliEast.SetActive(false);
            coliEast2.SetActive(false);

            gateSouthColi.SetActive(true);
            coliSouth.SetActive(false);
            coliSouth2.SetActive(false);

            gateNorthColi.SetActive(true);
            coliNorth.SetActive(false);
            coliNorth2.SetActive(false);

            StopAllCoroutines();
            StartCoroutine(GateCloseCoro());
        }
    }
    /// <summary>
    /// Raises all four gates by scaleSpeed * fixedDeltaTime each physics step until they are within
    /// one step of gateCloseHeight, then snaps them to it. West and East share gateWest's scale;
    /// North and South share gateSouth's. Open 0.5, close 4.5 and time 2 give 2 per second, so at
    /// fixedDeltaTime 0.02 that is 0.04 per step, about 100 steps. The rate is positive only when
    /// close exceeds open and the time is positive.
    /// </summary>
    IEnumerator GateCloseCoro()
    {
        float scaleSpeed = (gateCloseHeight - gateOpenHeight) / gateCloseTime;
        Vector3 newScale;
        while (gateCloseHeight - gateWest.transform.localScale.y > scaleSpeed * Time.fixedDeltaTime)
        {
            newScale = gateWest.transform.localScale;
            newScale.y += scaleSpeed * Time.fixedDeltaTime;
            gateWest.transform.localScale = newScale;
            gateEast.transform.localScale = newScale;

            newScale = gateSouth.transform.localScale;
            newScale.y += scaleSpeed * Time.fixedDeltaTime;
            gateSouth.transform.localScale = newScale;
            gateNorth.transform.localScale = newScale;
            yield return new WaitForFixedUpdate();
        }
        newScale = gateWest.transform.localScale;
        newScale.y = gateCloseHeight;
        gateWest.transform.localScale = newScale;
        gateEast.transform.localScale = newScale;

        newScale = gateSouth.transform.localScale;
        newScale.y = gateCloseHeight;
        gateSouth.transform.localScale = newScale;
        gateNorth.transform.localScale = newScale;
    }

    /// <summary>
    /// Mirrors GateCloseCoro, lowering the gates to gateOpenHeight at the same rate.
    /// </summary>
    IEnumerator GateOpenCoro()
    {
        float scaleSpeed = (gateCloseHeight - gateOpenHeight) / gateCloseTime;
        Vector3 newScale;
        while (gateWest.transform.localScale.y - gateOpenHeight > scaleSpeed * Time.fixedDeltaTime)
        {
            newScale = gateWest.transform.localScale;
            newScale.y -= scaleSpeed * Time.fixedDeltaTime;
            gateWest.transform.localScale = newScale;
            gateEast.transform.localScale = newScale;

            newScale = gateSouth.transform.localScale;
            newScale.y -= scaleSpeed * Time.fixedDeltaTime;
            gateSouth.transform.localScale = newScale;
            gateNorth.transform.localScale = newScale;
            yield return new WaitForFixedUpdate();
        }
        newScale = gateWest.transform.localScale;
        newScale.y = gateOpenHeight;
        gateWest.transform.localScale = newScale;
        gateEast.transform.localScale = newScale;

        newScale = gateSouth.transform.localScale;
        newScale.y = gateOpenHeight;
        gateSouth.transform.localScale = newScale;
        gateNorth.transform.localScale = newScale;
        // Once lowered, each side with a route drops its gate collider and restores its flanks,
        // which reopens the gap; sides without routes stay sealed.
        if (routeWest)
        {
            gateWestColi.SetActive(false);
            coliWest.SetActive(true);
            coliWest2.SetActive(true);
        }
        if (routeEast)
        {
            gateEastColi.SetActive(false);
            coliEast.SetActive(true);
            coliEast2.SetActive(true);
        }
        if (routeSouth)
        {
            gateSouthColi.SetActive(false);
            coliSouth.SetActive(true);
            coliSouth2.SetActive(true);
        }
        if (routeNorth)
        {
            gateNorthColi.SetActive(false);
            coliNorth.SetActive(true);
            coliNorth2.SetActive(true);
        }
    }

    /// <summary>
    /// Per-level spawn table: enemyRates holds one weight for each entry of enemies.
    /// </summary>
    [System.Serializable]
    public struct DifficultyCard
    {
        public GameObject[] enemies;
        public float[] enemyRates;
    }
}
