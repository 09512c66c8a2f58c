// Stand-in for the TrashMan object-pool plug-in: spawn hands out a pooled copy of a prefab (a new
// one when the pool has none free), despawn puts it back inactive under the TrashMan object;
// objects that no pool made are destroyed. The scene holds one TrashMan object; Instance is it while it lives.
using System.Collections.Generic;
using UnityEngine;

public class TrashMan : MonoBehaviour
{
    public static TrashMan Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    private static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject spawn(GameObject prefab)
    {
        return spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<GameObject> pool;
        if (!free.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            free[prefab] = pool;
        }
        GameObject instance = null;
        while (pool.Count > 0 && instance == null)
        {
            instance = pool.Pop();
        }
        if (instance == null)
        {
            instance = Object.Instantiate(prefab, position, rotation);
            prefabOf[instance] = prefab;
        }
        else
        {
            instance.transform.SetParent(null);
            instance.transform.position = position;
            instance.transform.rotation = rotation;
        }
        instance.SetActive(true);
        return instance;
    }

    public static void despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        GameObject prefab;
        if (prefabOf.TryGetValue(go, out prefab) && prefab != null)
        {
            if (free[prefab].Contains(go))
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(Instance != null ? Instance.transform : null, false);
            free[prefab].Push(go);
        }
        else
        {
            prefabOf.Remove(go);
            Object.Destroy(go);
        }
    }
}
