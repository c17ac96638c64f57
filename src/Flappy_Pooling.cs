/*
 * Creates a set number of inactive copies for each configured pool in Awake and exposes a static
 * instance. The spawner asks GetPooledObject for a pool index and activates the object it gets
 * back. An object goes back to its pool simply by being deactivated, either by itself or all at
 * once through SetAllInactive on restart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Flappy_Pooling : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public List<GameObject> pooledObjects;
        public GameObject objectToPool;
        public int amountToPool;

 
    }
    public static Flappy_Pooling instance;
    
    public List<Pool> pools;
    void Awake()
    {
        instance=this;
        foreach(Pool pool in pools)
        {
            // The list is rebuilt from scratch, so any objects set in the inspector are replaced
            // by the new copies.
            pool.pooledObjects=new List<GameObject>();
            GameObject obj;
            for (int i = 0; i < pool.amountToPool; i++)
            {
                obj = Instantiate(pool.objectToPool);
                obj.SetActive(false);
                pool.pooledObjects.Add(obj);
            }
        }
    }

    public void SetAllInactive()
    {
         foreach(Pool pool in pools)
        {
            foreach(GameObject poolObj in pool.pooledObjects)
            {
                if(poolObj.activeInHierarchy)
                {
                    poolObj.SetActive(false);
                }
            }
        }
    }
  
    /// <summary>
    /// Scans the first amountToPool entries of the chosen pool and returns the first inactive one,
    /// or null when all of them are in use.
    /// </summary>
    public GameObject GetPooledObject(int pool)
        {
           for(int i = 0;i<pools[pool].amountToPool; i++)
            {
               if(!pools[pool].pooledObjects[i].activeInHierarchy)
               {
                    return pools[pool].pooledObjects[i];
               }
           }
           return null;
        }
}
