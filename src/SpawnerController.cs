/*
 * Keeps pools of inactive enemy and boss objects and turns them on at random intervals during a
 * level, then decides when the level is won. StartSpawn resets the counters and reads its limits
 * from the game controller and the level info. After that, Update calls generateRabbit each time
 * its countdown runs out. Launched units report back through removeFromScreen, KillCitizen and
 * AddScore. The last two raise hiddenCount and then call CheckWin or CheckHidden, which call
 * gameController.Win only after spawning has stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnerController : MonoBehaviour
{
    public GameObject[] rabbit;
    public float spawnHeight = 3;
    public GameObject boss;
    private int spawnCnt;
    public float maxInterval;
    public float maxAtScreen;
    public float rabbitSpeed;
    public float rabbitHealth;
    public Transform[] spawnPositions;
    public int minX = -12;
    private bool needSpawn = false;
    private bool isStopped = false;
    private bool isWinned = false;
    private float curInterval;
    private int bossInterval;
    private int atScreen;
    private long spawned = 0;
    private long diedCount = 0;
    private long hiddenCount = 0;
    public GameController gameController;
    public int extraUnits = 0;
    private Levels.LevelInfo level;
    private List<GameObject>[] zombies;
    private List<GameObject> bosses;
    // Start is called before the first frame update
    void Start()
    {
        gameController = Camera.main.GetComponent<GameController>();
        maxAtScreen = 0;
        rabbitHealth = 3;
        // Each prefab in rabbit gets its own pool of 50 inactive copies, all parented to this
        // object so that clearLevel, CheckIfAllLeaved and CheckHidden can reach them as children.
        // When all 50 of a type are active, generateRabbit spawns nothing for that type.
        zombies = new List<GameObject>[rabbit.Length];
        for (int i = 0; i < rabbit.Length; i++)
        {
            zombies[i] = new List<GameObject>();
            for (int j = 0; j < 50; j++)
            {
                zombies[i].Add(Object.Instantiate(rabbit[i]));
                zombies[i][j].transform.SetParent(transform);
                zombies[i][j].SetActive(false);
            }
        }

        bosses = new List<GameObject>();
        for (int j = 0; j < 5; j++)
        {
            bosses.Add(Object.Instantiate(boss));
            bosses[j].transform.SetParent(transform);
            bosses[j].SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!gameController.isPaused && gameController.dontShowHint && needSpawn)
        {
            if (curInterval <= 0)
            {
                generateRabbit();
                // The next countdown is random between 0 and maxInterval. It only runs down while
                // the game is not paused, the hint is dismissed and spawning is enabled.
                curInterval = Random.Range(0, maxInterval);
            }
            else
            {
                curInterval -= Time.deltaTime;
            }
        }
    }
    public void StartSpawn(Levels.LevelInfo level)
    {
        clearLevel();
        curInterval = 0;
        maxInterval = gameController.getSpawnInterval();
        bossInterval = gameController.getBossInterval();
        spawnCnt = gameController.getSpawnCnt();
        atScreen = 0;
        needSpawn = true;
        spawned = 0;
        diedCount = 0;
        hiddenCount = 0;
        isStopped = false;
        this.level = level;
        isWinned = false;
        extraUnits = 0;
    }
    public void RestartSpawn()
    {
        needSpawn = true;
    }
    public void StopSpawn()
    {
        needSpawn = false;
    }
    public void generateRabbit()
    {
        float spawn_y = Random.Range(-spawnHeight / 2 + 0.1f, spawnHeight / 2) + transform.position.y;
        Vector3 spawnPosition = spawnPositions[Random.Range(0, spawnPositions.Length)].position;
        if (spawned < spawnCnt)
        {
            int idx = -1;

            // Weighted pick: each level.zombies[i].x is the width of a bucket laid end to end.
            // With weights 2 and 1 and z = 2.5, z skips past [0,2) and lands in [2,3), so idx = 1.
            float z = Random.Range(0, level.verSum);
            float cur = 0;
            for (int i = 0; i < level.zombies.Length; i++)
            {
                if (z >= cur && z < cur + level.zombies[i].x)
                {
                    idx = i;
                    break;
                }
                cur += level.zombies[i].x;
            }
            if (idx == -1)
            {
                // If z falls in no bucket, for example when the weights sum to less than verSum,
                // the first type is used.
                idx = 0;
            }
            int target = -1;
            for (int i = 0; i < zombies[idx].Count; i++)
            {
                if (!zombies[idx][i].activeSelf)
                {
                    target = i;
                    break;
                }
            }
            if (target > -1)
            {
                zombies[idx][target].SetActive(true);
                // X comes from the spawner itself, while Y comes from a randomly chosen spawn
                // point. The random spawn_y is passed to Launch separately.
                zombies[idx][target].transform.position = new Vector3(transform.position.x, spawnPosition.y, 0);
                zombies[idx][target].GetComponent<RabbitController>().Launch(this, level.zombies[idx].z, level.zombies[idx].y, spawn_y);
                atScreen += 1;
                spawned += 1;
            }
        }
        else if (!isStopped) // last iteration!
        {
            // Gates every win check. It is set once, on the first call after spawned reaches
            // spawnCnt.
            isStopped = true;
            // Every rabbit may already be killed or through, and nothing else would check then.
            CheckHidden();
        }


        // Runs on every call, even after regular spawning ends. With bossInterval 5, the fifth
        // regular spawn makes spawned 5, a boss launches and spawned becomes 6. Bosses count
        // toward spawned and extraUnits.
        if (bossInterval > 0 && spawned % bossInterval == 0)
        {
            int target = -1;
            for (int i = 0; i < bosses.Count; i++)
            {
                if (!bosses[i].activeSelf)
                {
                    target = i;
                    break;
                }
            }
            if (target > -1)
            {
                bosses[target].SetActive(true);
                bosses[target].transform.position = new Vector3(transform.position.x, spawnPosition.y, 0);
                bosses[target].GetComponent<RabbitController>().Launch(this, .008f, 75, spawn_y);
                atScreen += 1;
                spawned += 1;
                extraUnits += 1;
                gameController.SetZombieLabel();
            }
        }
    }
    public int CheckIfAllLeaved()
    {
        // Counts active, not-died children of every kind, bosses included, whose x is below -6.
        int cnt = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf && !child.GetComponent<RabbitController>().isDied)
            {
                Vector3 curPos = child.transform.position;
                if (curPos.x < -6)
                {
                    cnt++;
                }
            }
        }
        return cnt;
    }
    public void removeFromScreen()
    {
        if (atScreen > 0)
        {
            // Clamped so that extra removals never push the count below zero.
            atScreen -= 1;
        }
    }
    public void KillCitizen(int hp)
    {
        gameController.KillCitizen(hp);
        hiddenCount += 1;
        CheckWin();
    }
    public void AddScore()
    {
        diedCount += 1;
        hiddenCount += 1;
        gameController.AddScore();
        CheckHidden();
    }
    public void CheckHidden()
    {
        int remainedCount = CheckIfAllLeaved();
        // The level ends once hidden units plus those still alive past x = -6 equal spawned. If
        // any of them are still alive, every active child is slowed to 0.05 instead of winning.
        // Their later KillCitizen calls then reach CheckWin.
        if (hiddenCount + remainedCount == spawned && isStopped)
        {
            if (remainedCount > 0)
            {
                foreach (Transform child in transform)
                {
                    if (child.gameObject.activeSelf)
                    {
                        child.GetComponent<RabbitController>().SetSpeed(0.05f);
                    }
                }
            }
            else
            {
                isWinned = true;
                gameController.Win();
            }
        }
    }
    public void CheckWin()
    {
        CheckWin(0);
    }
    /// <summary>
    /// cnt lets a caller count extra units as already hidden; the overload without an argument
    /// passes 0.
    /// </summary>
    public void CheckWin(int cnt)
    {
        if (hiddenCount + cnt == spawned && isStopped)
        {
            isWinned = true;
            gameController.Win();
        }
    }
    public void clearLevel() // remove all zombie
    {
        // Returns every pooled object, bosses included, to the inactive state. The counters are
        // reset separately in StartSpawn.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
