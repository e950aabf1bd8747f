using System.Collections.Generic;
using UnityEngine;

public class PoolsManager : MonoBehaviour
{
    public static PoolsManager instance;

    bool isReady = false;

    [SerializeField]
    List<Pool> poolsList;
    public Dictionary<string,Pool> pools;

    private void Awake() {
        instance = this;

        pools = new Dictionary<string, Pool>();
    }

    // Use this for initialization
    void Start () {
        createPools();
		// The list is released once the pools are built; pools then becomes the only lookup, and
		// isReady lets Spawn work from here on.
		poolsList.Clear();
        poolsList.Capacity = 0;
        poolsList = null;
        isReady = true;
    }

    void createPools() {
        foreach (Pool pool in poolsList) {
            // Prefab names act as keys, so two pools with the same prefab name make Add throw.
            pools.Add(pool.pooledPrefab.name, pool);

            // If parent not set, create it.
            if (pool.parent == null) {
                GameObject parent = new GameObject();
                parent.name = pool.pooledPrefab.name;
                parent.transform.SetParent(transform);
                pool.parent = parent.transform;
            }

            // Creates initialPoolSize inactive instances in advance; zero or a negative size
            // creates none.
            for (int i = pool.initialPoolSize; i > 0; i--) {
                GameObject obj = poolInstantiate(pool);
                pool.objects.Add(obj);
            }
        }
    }

    GameObject poolInstantiate(Pool pool) {
        GameObject poolGo = Instantiate(pool.pooledPrefab, pool.parent, false);
        poolGo.SetActive(false);
        return poolGo;
    }

    /// <summary>
    /// Returns the first inactive object, replacing any entry that was destroyed, and grows the
    /// pool only when all are active.
    /// </summary>
    GameObject FindInactiveObj(Pool pool) {
        for (int i = 0; i < pool.objects.Count; i++) {
            // fault tolerance for destroyed objects in a pool.
            if (!pool.objects[i]) {
                pool.objects[i] = poolInstantiate(pool);
            }
            if (!pool.objects[i].activeSelf) {
                return pool.objects[i];
            }
        }
        return ExpandPool(pool);
    }

    GameObject ExpandPool(Pool pool) {
        if (!pool.poolExpandable) {
            Debug.LogWarning("Tryed to expand pool for Prefab" + pool.pooledPrefab.name + ", but it is not expandable.");
            // Callers get null here, and Spawn passes that null on to its caller.
            return null;
        }
        GameObject obj = poolInstantiate(pool);
        pool.objects.Add(obj);
        Debug.LogWarning("Expanding pool to " + pool.objects.Count + " for Prefab" + pool.pooledPrefab.name + ", maybe it's initial size is too small?");
        return obj;
    }

    /// <summary>
    /// Use this method to Spawn an object from the pool. If unable to find an object in the pool(When all active), expand the pool automatically
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    /// <returns>
    /// Returns the instantiated or pooled object
    /// </returns>
    public GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot) {
        // Calls made before Start has built the pools are refused.
        if (!isReady) {
            Debug.LogWarning("Tryed to Spawn the prefab "+ prefab.name + " from the PoolsManager. The PoolsManager is not ready.");
            return null;
        }
        if (!pools.ContainsKey(prefab.name)) {
            Debug.LogWarning("Tryed to Spawn the prefab " + prefab.name + " from the PoolsManager but it is not pooled.");
            // Unpooled prefabs fall back to a plain Instantiate, and the caller then owns that
            // object.
            return Instantiate(prefab,pos,rot);
        }
        Pool pool = pools[prefab.name];
        GameObject obj = FindInactiveObj(pool);
        if (obj) {
            obj.transform.SetParent(pool.parent);
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            // Activation comes last so OnEnable handlers see the new position and rotation.
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// Use this method to "destroy/despawn" an object. It just disables it so it can be reused.
    /// </summary>
    /// <param name="obj"></param>
    public void DeSpawn(GameObject obj) {
        // The object stays in its pool's list and becomes free again for FindInactiveObj.
        obj.SetActive(false);
    }
}
