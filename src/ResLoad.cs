/*
 * Loads assets from Resources asynchronously and reports each one through a callback. Every public
 * load checks the path first. LoadAssetBundle also returns a spawn from the pooled GameObject
 * cache when one exists for the path. Otherwise a coroutine on CoroutineManager waits for
 * Resources.LoadAsync and then invokes the callback once for the request. The unload methods
 * release the given asset with Resources.UnloadAsset; UnLoadAssetBundle destroys an instantiated
 * GameObject instead. The constructor registers Update with Tick,
 * so creating the instance through Singleton also hooks the per-frame tick.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CustomUnity;

public class ResLoad : Singleton<ResLoad>
{
    public ResLoad()
    {
        Tick.AddUpdate(Update);
    }
    public void LoadAssetBundle(string path, ResHelper.OnResNodeLoadOver callback, System.Object parameter = null, bool isClone = true, string resName = null, bool isOnlyBundle = false, bool isLoadDependencies = true)
    {
        // A null or empty path still invokes the callback with a null asset, so a caller waiting
        // on it always gets an answer.
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError("AssetBundle资源请求加载出错，资源路径为null");

            if (callback != null)
            {
                callback(path, null, parameter);
            }

            return;
        }
        
        GameObjectListCache cache = GameObjectPoolMangger.instance.GetGameObjectListCache(path, null);
        // A cached entry short-circuits the load: the callback runs synchronously, before this
        // method returns, instead of on a later frame.
        if (cache != null)
        {
            if (callback != null)
            {
                callback(path, cache.Spawn(), parameter);
            }
            return;
        }

       
        CoroutineManager.instance.StartCoroutine(OnLoadRes(path, callback, parameter, isClone));
        
    }



    IEnumerator OnLoadRes(string path, ResHelper.OnResNodeLoadOver callback, System.Object parameter, bool isClone)
    {
       
            
        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;

        var asset = request.asset;
      
        // With isClone the callback receives the instantiated copy, not the loaded prefab, and a
        // failed load is logged and passed on as null. Without isClone the raw asset goes out
        // unlogged, even when it is null.
        if (isClone)
        {
            if (asset != null)
            {
                asset = GameObject.Instantiate(asset);
            }
            else
            {
                Debug.LogError("加载本地资源出错" + path);
            }
        }

        if (callback != null)
        {
            callback(path, asset, parameter);
        }
    }

    public void UnLoadAssetBundle(string path, ResHelper.OnResObjectsLoadOver callback, UnityEngine.Object obj, bool isDependent = true)
    {
        if (obj is GameObject)
        {
            GameObject.Destroy(obj);
        }
        else
        {
            Resources.UnloadAsset(obj);
        }
    }

    public void LoadString<T>(string path, ResHelper.OnResNodeLoadOver<T> callback, System.Object parameter = null, bool isClone = true, string resName = null, bool isOnlyBundle = false)  where T:JsonBaseData
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError("LoadString资源请求加载出错，资源路径为null");

            if (callback != null)
            {
                callback(path, null, parameter);
            }

            return;
        }

        CoroutineManager.instance.StartCoroutine(OnLoadResString<T>(path, callback, parameter, isClone));
    }


    IEnumerator OnLoadResString<T>(string path, ResHelper.OnResNodeLoadOver<T> callback, System.Object parameter, bool isClone) where T : JsonBaseData
    {


        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;

        var asset = request.asset;

        // A missing asset is only logged; the callback still runs with null.
        if (asset == null)
        {
            Debug.LogError("加载本地资源出错" + path);
        }


        if (callback != null)
        {
            callback(path, asset, parameter);
        }
    }

    public void UnLoadString(string path, ResHelper.OnResObjectsLoadOver callback, UnityEngine.Object obj, bool isDependent = true)
    {
        Resources.UnloadAsset(obj);
    }


    public void Update()
    {

    }
}
