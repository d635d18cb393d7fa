/*
 * Spawns a level's enemies one at a time, createCD seconds apart, at x = ±25 with a random integer
 * y. The saved level picks how many enemies to spawn; it defaults to 1 and is clamped to the last
 * table entry. The count is also handed to gameManage so it can tell when all are dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class create : MonoBehaviour
{
    public int[] enemyCountForLevel;
    public float createCD;
    public GameObject[] enemyForLevel;
    int level;
    int levelTemp;
    void Start()
    {
        if(PlayerPrefs.GetInt("level")==0)
        {
            PlayerPrefs.SetInt("level", 1);
        }
        level = PlayerPrefs.GetInt("level");
        if (level >= enemyCountForLevel.Length)
        {
            level = enemyCountForLevel.Length - 1;
        }
        GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().enemyCount = enemyCountForLevel[level];
        StartCoroutine(createEnemy());
        levelTemp = level;
    }
    IEnumerator createEnemy()
    {
        for (int x = 0; x < enemyCountForLevel[level]; x++)
        {
            yield return new WaitForSeconds(createCD);

            int n = 1;
            // Random.Range(0, 100) yields 0–99, and only 51–99 flip the side, so the left side is
            // chosen slightly less than half the time.
            if (Random.Range(0, 100) > 50)
            {
                n = -1;
            }
            Vector3 pos = new Vector3(25 * n, Random.Range(-20, 20), 0);
            if (levelTemp >= enemyForLevel.Length)
            {
                levelTemp = enemyForLevel.Length;
            }
            // Earlier spawns draw from the first levelTemp-1 types, because the int Random.Range
            // excludes its max. The final spawn is always type levelTemp-1. At level 3 that means
            // index 0 or 1, then index 2 last.
            if (x != enemyCountForLevel[level] - 1)
                Instantiate(enemyForLevel[Random.Range(0, levelTemp - 1)], pos, Quaternion.identity);
            else Instantiate(enemyForLevel[levelTemp - 1], pos, Quaternion.identity);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
