/*
 * Pools clones of prefabs in per-name lists, and hands them out and takes them back in place of
 * Unity's instantiate and destroy. Start preloads the counts set in poolObjects. Instantiate asks
 * GetPooledObject for a free instance, creating one when allowed, places it and records it in
 * gameObjectPoolInstances. Destroy uses that map to find the record, parents the object back under
 * the pool, marks it free and deactivates it. While lifetime is positive, Update destroys returned
 * instances that have sat idle too long. Prefabs are matched by name, so two prefabs with the same
 * name share one list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public sealed class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Inspector entry; limitAmount is only enforced while limitInstances is set, and it counts
    /// every live instance of the prefab, free or in use.
    /// </summary>
    [Serializable]
    public sealed class PoolObject
    {
        public GameObject prefab;
        public int preloadedAmount;
        public bool limitInstances;
        public int limitAmount;
    }

    /// <summary>
    /// Per-clone record: usable is true while the clone is free, lastTimeUsed is -1 until it is
    /// returned, and released marks a clone that Update has destroyed.
    /// </summary>
    private sealed class PoolInstance
    {
        public string name;
        public Transform instance;
        public bool usable;
        public float lastTimeUsed;
        public bool released;

        public PoolInstance(string name, Transform instance)
        {
            this.name = name;
            this.instance = instance;

            usable = true;
            released = false;
            lastTimeUsed = -1f;
        }
    }

    /// <summary>
    /// When false, only prefabs listed in poolObjects may get new instances.
    /// </summary>
    public bool dynamicPool;
    /// <summary>
    /// Seconds a returned instance may stay idle before Update destroys it; zero or less turns
    /// expiry off.
    /// </summary>
    public float lifetime;
    /// <summary>
    /// Active state given to each clone when it is created.
    /// </summary>
    public bool pooledActiveState;
    public PoolObject[] poolObjects;

    /// <summary>
    /// Only used to number the names of new clones; Start and Update refresh it, but creating a
    /// clone does not.
    /// </summary>
    private Dictionary<string, int> instancesCount = new Dictionary<string, int>();
    private Dictionary<string, List<PoolInstance>> poolInstances = new Dictionary<string, List<PoolInstance>>();
    private List<PoolInstance> instancesToDestroy = new List<PoolInstance>();
    /// <summary>
    /// Maps each handed-out object to its record so Destroy can find it.
    /// </summary>
    private Dictionary<GameObject, PoolInstance> gameObjectPoolInstances = new Dictionary<GameObject, PoolInstance>();

    /// <summary>
    /// Gives 0 for a prefab name the pool has not counted yet.
    /// </summary>
    private int Count(GameObject prefab)
    {
        if (!instancesCount.ContainsKey(prefab.name))
        {
            return 0;
        }

        return instancesCount[prefab.name];
    }

    private void Start()
    {
        for (int j = 0; j < this.poolObjects.Length; j++)
        {
            if (this.poolObjects[j].preloadedAmount > 0)
            {
                List<PoolInstance> list = new List<PoolInstance>();
                list.AddRange(CreatePoolInstances(this.poolObjects[j].prefab, this.poolObjects[j].preloadedAmount));
                poolInstances[poolObjects[j].prefab.name] = list;
            }

            if (this.poolObjects[j] != null)
            {
                List<PoolInstance> existing;
                // With no preload, the count is 0.
                instancesCount[poolObjects[j].prefab.name] = poolInstances.TryGetValue(poolObjects[j].prefab.name, out existing) ? existing.Count : 0;
            }
        }
    }

    private void Update()
    {
        if (this.lifetime > 0f)
        {
            foreach (KeyValuePair<string, List<PoolInstance>> kvp in this.poolInstances)
            {

                // One scratch list is shared across prefabs, so it is cleared before each prefab's
                // scan.
                if (instancesToDestroy.Count > 0)
                    instancesToDestroy.Clear();

                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    // Only returned instances have a positive lastTimeUsed, so clones in use never
                    // expire; e.g. with lifetime 5, a clone returned at time 10 is destroyed on
                    // the first frame after time 15.
                    if (this.lifetime > 0f && kvp.Value[i].lastTimeUsed > 0f && Time.time > kvp.Value[i].lastTimeUsed + this.lifetime)
                    {
                        this.instancesToDestroy.Add(kvp.Value[i]);
                    }
                }
                for (int j = 0; j < this.instancesToDestroy.Count; j++)
                {
                    // Released records are also taken out of the list, so GetPooledObject can no
                    // longer hand them out.
                    this.instancesToDestroy[j].released = true;
                    UnityEngine.Object.Destroy(this.instancesToDestroy[j].instance.gameObject);
                    kvp.Value.Remove(this.instancesToDestroy[j]);
                }
                instancesCount[kvp.Key] = kvp.Value.Count;
            }
        }
    }


    public GameObject Instantiate(GameObject prefab)
    {
        return this.Instantiate(prefab, Vector3.zero, Quaternion.identity);
    }

    public GameObject Instantiate(GameObject prefab, Vector3 position)
    {
        return this.Instantiate(prefab, position, Quaternion.identity);
    }

    public GameObject Instantiate(GameObject prefab, Quaternion rotation)
    {
        return this.Instantiate(prefab, Vector3.zero, rotation);
    }

    /// <summary>
    /// Returns null when nothing is free and no new clone may be made.
    /// </summary>
    public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        PoolInstance p = GetPooledObject(prefab);

        if (p != null)
        {
            // Marking the instance as in use and resetting lastTimeUsed to -1 keeps Update from
            // expiring it while it is out.
            p.usable = false;
            p.instance.localScale = Vector3.one;
            p.instance.position = position;
            p.instance.rotation = rotation;
            p.lastTimeUsed = -1f;
            
            gameObjectPoolInstances[p.instance.gameObject] = p;

            return p.instance.gameObject;
        }  

        return null;
    }

    /// <summary>
    /// Returns an instance to the pool instead of destroying it; gives false for objects this pool
    /// never handed out.
    /// </summary>
    public bool Destroy(GameObject instance)
    {
        if (gameObjectPoolInstances.ContainsKey(instance) == false)
            return false;

        PoolInstance p = gameObjectPoolInstances[instance];
        if (p.instance.Equals(instance.transform))
        {
            // Parenting it back under the pool and deactivating it undoes any reparenting the
            // caller did while using it.
            instance.transform.parent = this.transform;
            p.usable = true;
            // Starts the idle clock that Update checks against lifetime.
            p.lastTimeUsed = Time.time;
            p.instance.localScale = Vector3.one;
            instance.SetActive(false);

            return true;
        }

        return false;
    }


    /// <summary>
    /// First free, unreleased instance by prefab name; otherwise a new one, but with dynamicPool
    /// off only for prefabs listed in poolObjects, and not past a listed prefab's instance limit.
    /// </summary>
    private PoolInstance GetPooledObject(GameObject prefab)
    {
        if (this.poolInstances.ContainsKey(prefab.name))
        {
            for (int i = 0; i < this.poolInstances[prefab.name].Count; i++)
            {
                if (this.poolInstances[prefab.name][i].released == false && this.poolInstances[prefab.name][i].usable == true)
                {
                    return this.poolInstances[prefab.name][i];
                }
            }
        }
        else
        {
            this.poolInstances[prefab.name] = new List<PoolInstance>();
        }

        if (this.dynamicPool || (!this.dynamicPool && this.IsValidPoolPrefab(prefab)))
        {
            // Even with dynamicPool on, a listed prefab stops at its limit; e.g. with limitAmount
            // 3 and three clones all in use, the caller gets null.
            PoolObject limit = Array.Find(this.poolObjects, o => o.prefab == prefab);
            if (limit != null && limit.limitInstances && this.poolInstances[prefab.name].Count >= limit.limitAmount)
            {
                return null;
            }

            PoolInstance p = this.CreatePoolInstance(prefab, Count(prefab));
            this.poolInstances[prefab.name].Add(p); 
            return p;
        }

        return null;
    }

    private bool IsValidPoolPrefab(GameObject prefab)
    {
        for (int i = 0; i < this.poolObjects.Length; i++)
        {
            if (this.poolObjects[i].prefab == prefab)
            {
                return true;
            }
        }

        return false;
    }

    private PoolInstance CreatePoolInstance(GameObject prefab)
    {
        return this.CreatePoolInstance(prefab, Count(prefab));
    }

    private PoolInstance CreatePoolInstance(GameObject prefab, int instanceCount)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        gameObject.SetActive(this.pooledActiveState);
        // Unity names a clone after its prefab with a "(Clone)" suffix, and a three-digit number
        // is added; a count of 4 gives suffix 005.
        gameObject.name = gameObject.name + " " + (instanceCount + 1).ToString("000");
        gameObject.transform.parent = this.transform;
        return new PoolInstance(prefab.name, gameObject.transform);
    }

    private PoolInstance[] CreatePoolInstances(GameObject prefab, int amount)
    {
        PoolInstance[] poolInstances = new PoolInstance[amount];
        for (int i = 0; i < amount; i++)
        {
            // Numbers run on from the current count; preloading 3 of a prefab with no count yet
            // gives 001, 002 and 003.
            poolInstances[i] = CreatePoolInstance(prefab, Count(prefab) + i);
        }

        return poolInstances;
    }
}
