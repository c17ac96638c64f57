/*
 * Drives virus spawning. A loop waits computeTime, then asks a random child WhackSpawner to spawn
 * if the game has started and there are fewer Virus-tagged objects than maxSpawned. UpWave raises
 * the wave count, the cap on live viruses and the spawn rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhackSpawnManager : MonoBehaviour
{
    public static WhackSpawnManager instance;
    public int maxSpawned=2, waveCount=0;
    int spawnLimit=6;
    int spawned=0, waveCounter;
    float computeTime = 2f;
    private int currentSpawned;
    List<WhackSpawner> spawners = new List<WhackSpawner>();

    public void Awake()
    {
        instance=this;
        StartCoroutine(NormalOperation());
    }
    

    IEnumerator NormalOperation()
    {
        while(true)
        {
            yield return new WaitForSeconds(computeTime);
            if(CanSpawn() && WhackManager.instance.canPlay)
            {
                PickRandomSpawner();
            }
        }
    }
    public void UpWave()
    {
        waveCount++;
        // The cap grows by one per wave, from 2 up to 6. The interval drops by 0.5 per wave, from
        // 2 seconds to 0.5 by wave 3.
        if(maxSpawned < spawnLimit)
        {
            maxSpawned+=1;
        }
        if(computeTime > 0.5f)
        {
            computeTime-=0.5f;
        }
        Debug.Log(waveCount);
    }
    public void PickRandomSpawner()
    {
        // Spawners are collected from the children on first use.
        if(spawners.Count == 0)
        {
            spawners.AddRange(GetComponentsInChildren<WhackSpawner>());
        }
        // Picking a spawner that already holds a virus spawns nothing on that tick.
        spawners[Random.Range(0,spawners.Count)].SpawnEnemy();
    }
    public bool CanSpawn()
    {
        if(GameObject.FindGameObjectsWithTag("Virus").Length < maxSpawned)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
