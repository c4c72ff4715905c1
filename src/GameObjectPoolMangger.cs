/*
 * Keeps finished GameObjects per resource path, hidden under the hide root, so the next load of
 * that path spawns one instead of loading again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectListCache
{
    private List<GameObject> idleList = new List<GameObject>();

    public bool CanSpawn
    {
        get { return idleList.Count > 0; }
    }

    public void Recycle(GameObject go)
    {
        // The Contains check keeps a GameObject that is recycled twice from being listed twice,
        // which would let two spawns hand out the same object.
        if (!idleList.Contains(go))
        {
            idleList.Add(go);
        }
    }

    /// <summary>
    /// Spawn makes no check of its own and throws on an empty list, so callers test CanSpawn first.
    /// The most recently recycled object comes out first, moved to the scene root and shown.
    /// </summary>
    public GameObject Spawn()
    {
        GameObject go = idleList[idleList.Count - 1];
        idleList.RemoveAt(idleList.Count - 1);
        go.transform.SetParent(null, false);
        go.SetActive(true);
        return go;
    }
}

public class GameObjectPoolMangger : Singleton<GameObjectPoolMangger>
{
    private Dictionary<string, GameObjectListCache> caches = new Dictionary<string, GameObjectListCache>();

    /// <summary>
    /// 有闲置的物体可以生成时才返回缓存
    /// </summary>
    public GameObjectListCache GetGameObjectListCache(string path, object parameter)
    {
        GameObjectListCache cache;
        // A path that was never recycled and a path whose objects are all in use both give null,
        // which tells the caller to load anew.
        if (caches.TryGetValue(path, out cache) && cache.CanSpawn)
        {
            return cache;
        }
        return null;
    }

    public void Recycle(string path, GameObject go)
    {
        if (go == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        go.SetActive(false);
        GameUtils.SetParent(go.transform, GameInstance.Instance.HideRootContainerTransform);
        GameObjectListCache cache;
        if (!caches.TryGetValue(path, out cache))
        {
            cache = new GameObjectListCache();
            caches[path] = cache;
        }
        cache.Recycle(go);
    }
}
