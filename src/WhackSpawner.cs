/*
 * A spawn point that holds at most one virus at a time. The virus calls SpawnDied from Death to
 * free the slot.
 */
using UnityEngine;

public class WhackSpawner : MonoBehaviour
{
    public GameObject toSpawn;
    bool alreadySpawned=false;

    public void SpawnDied()
    {
        alreadySpawned=false;
    }
    public void SpawnEnemy()
    {
        if(!WhackManager.instance.isOver)
        {
            if(!alreadySpawned)
            {
                // The virus is created as a child, which lets it reach this spawner through its
                // parent.
                Instantiate(toSpawn,transform,false);
                alreadySpawned=true;
            }
        }
    }
}
