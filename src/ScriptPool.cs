/*
 * Static object pool per type, with all state held in PoolData and every fetch and return taken
 * under its lock. GetIdleObject reuses the first non-null idle object of the type or creates a new
 * one, runs Init with the caller's arguments, records it as in use and marks it busy.
 * RecoveryObject accepts only an object that is busy and recorded as in use. It calls Clear,
 * stamps the idle time and appends the object to the idle list, where PoolData's sweep later drops
 * it once its timeout passes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 对象池
/// </summary>
/// <typeparam name="T">泛型类必须继承自IScriptPool接口,然后本类又是一个泛型类，所以子类也要声明为泛型</typeparam>
public class ScriptPool<T> where T : class,IScriptPool,new()
{
    public ScriptPool()
    {

    }

    /// <summary>
    /// 获取闲置的对象
    /// </summary>
    public static T GetIdleObject()
    {
        return GetIdleObject(typeof(T), null);
    }


    public static T GetIdleObject(params System.Object[] objs)
    {
        return GetIdleObject(typeof(T),objs);
    }



    public static T GetIdleObject(Type type, System.Object[] objs)
    {
        lock (PoolData.Instance.usingCacheLocker)
        {

            T t = null;

            if (PoolData.Instance.m_dPoolIdleCacheDic.ContainsKey(type))
            {
                t = GetIdleCahceObject(type);
            }
            else
            {
                //缓存中没有，直接创建新的
                t = CreateNewObject();
            }

            // A failed Init returns null and the object is not cached. A new object is not yet
            // recorded as in use, and a reused one still has IsIdle set, so RecoveryObject leaves
            // both alone.
            if (!t.Init(objs))
            {
                RecoveryObject(t);
                return null;
            }

            CacheUseObject(type, t);

            //对象被取出来后就马上使用，那么应该是非闲置的
            t.IsIdle = false;
            return t;
        }
    }


    private static T GetIdleCahceObject(Type type)
    {
        T t = null;

        if (PoolData.Instance.m_dPoolIdleCacheDic.ContainsKey(type))
        {

            List<IScriptPool> tmList = PoolData.Instance.m_dPoolIdleCacheDic[type];
            if (tmList != null)
            {
                // Null entries are passed over but stay in the list. The first non-null entry is
                // removed and returned, and if none is found a new object is created.
                for (int i = 0, count = tmList.Count; i < count; i++)
                {

                    IScriptPool iscriptPool = tmList[i];
                    if (iscriptPool == null)
                    {
                        continue;
                    }

                    t = iscriptPool as T;

                    tmList.RemoveAt(i);

                    return t;

                }
            }


        }

        //缓存中没有，直接创建新的
        t = CreateNewObject();

        return t;
    }

    private static T CreateNewObject()
    {
        return new T();
    }

    /// <summary>
    /// 把取出来的对象放入缓存列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="t"></param>
    private static void CacheUseObject(Type type, T t)
    {
        if (PoolData.Instance.m_dPoolUseCacheDic.ContainsKey(type))
        {
            // Objects are keyed by GetHashCode, so recording the same object again just overwrites
            // its entry.
            PoolData.Instance.m_dPoolUseCacheDic[type][t.GetHashCode()] = t;
        }
        else
        {
            Dictionary<int, IScriptPool> tmpDics = new Dictionary<int, IScriptPool>();

            tmpDics[t.GetHashCode()] = t;

            PoolData.Instance.m_dPoolUseCacheDic[type] = tmpDics;
        }
    }

    /// <summary>
    /// 把取出来的对象放入闲置缓存列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="t"></param>
    private static void CacheIdleObject(Type type, T t)
    {
        if (PoolData.Instance.m_dPoolIdleCacheDic.ContainsKey(type))
        {
            PoolData.Instance.m_dPoolIdleCacheDic[type].Add(t);
        }
        else
        {
            List<IScriptPool> tmpList = new List<IScriptPool>();

            tmpList.Add(t);

            PoolData.Instance.m_dPoolIdleCacheDic[type] = tmpList;
        }
    }

    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="t"></param>
    public static void RecoveryObject(T t)
    {
        if (t == null)
        {
            return;
        }

        RecoveryObject(typeof(T), t);
    }

    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="type"></param>
    /// <param name="t"></param>
    public static void RecoveryObject(Type type, T t)
    {
        // The IsIdle check keeps an object that is returned twice from being added to the idle
        // list twice.
        if (t == null || t.IsIdle)
        {
            return;
        }

        lock (PoolData.Instance.usingCacheLocker)
        {
            // Objects never handed out by GetIdleObject are not in the in-use dictionary and are
            // ignored. The in-use entry is not removed here, so it remains after the object goes
            // idle.
            if (!t.IsIdle && PoolData.Instance.m_dPoolUseCacheDic.ContainsKey(type)
                && PoolData.Instance.m_dPoolUseCacheDic[type].ContainsKey(t.GetHashCode()))
            {
                //接受对象回收的行为
                t.Clear();
                //转换为闲置对象
                t.IsIdle = true;
                t.idleStartTime = DateTime.Now;

                CacheIdleObject(type, t);
            }
        }
    }

    /// <summary>
    /// Empties this type's idle and in-use collections but keeps their keys, so later fetches of
    /// the type still go through GetIdleCahceObject, find nothing and create new objects.
    /// </summary>
    public static void Clear()
    {
        lock (PoolData.Instance.usingCacheLocker)
        {
            Type type = typeof(T);

            if(PoolData.Instance.m_dPoolIdleCacheDic.ContainsKey(type))
            {
                PoolData.Instance.m_dPoolIdleCacheDic[type].Clear();
            }

            if(PoolData.Instance.m_dPoolUseCacheDic.ContainsKey(type))
            {
                PoolData.Instance.m_dPoolUseCacheDic[type].Clear();
            }
        }
    }

    /// <summary>
    /// Clears every type's collections and then removes all keys, so each type starts again from
    /// fresh objects.
    /// </summary>
    public static void ClearAll()
    {
        lock (PoolData.Instance.usingCacheLocker)
        {
            foreach(var row in PoolData.Instance.m_dPoolIdleCacheDic)
            {
                if(row.Value!=null)
                {
                    row.Value.Clear();
                }
            }

            PoolData.Instance.m_dPoolIdleCacheDic.Clear();

            foreach(var row in PoolData.Instance.m_dPoolUseCacheDic)
            {
                if(row.Value!=null)
                {
                    row.Value.Clear();
                }
            }

            PoolData.Instance.m_dPoolUseCacheDic.Clear();
        }
    }
}
