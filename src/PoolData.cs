/*
 * Keeps the shared state behind every ScriptPool<T>: per-type dictionaries of in-use objects keyed
 * by hash code and per-type lists of idle ones, all guarded by usingCacheLocker. The lazily
 * created Instance registers a tick callback. At most once every 100 seconds of game time, that
 * callback removes idle objects whose timeout has passed.
 */
using System;
using System.Collections.Generic;
using CustomUnity;

public class PoolData
{

    private static  PoolData poolData = null;
    //正在使用中的对象缓存字典
    public Dictionary<Type, Dictionary<int, IScriptPool>> m_dPoolUseCacheDic = new Dictionary<Type, Dictionary<int, IScriptPool>>();
    //闲置对象缓存字典
    public Dictionary<Type, List<IScriptPool>> m_dPoolIdleCacheDic = new Dictionary<Type, List<IScriptPool>>();
    //回收字典锁
    public object usingCacheLocker = new object();

    public PoolData()
    {
        Tick.AddUpdate(CheckScript);
    }


    public static PoolData Instance
    {
        get
        {
            if (poolData == null)
            {
                poolData = new PoolData();
            }

            return poolData;
        }
    }

    private float checkTimer;

    private void CheckScript()
    {
        // checkTimer starts at 0, so the first sweep happens once Time.time exceeds 100. Each
        // later sweep comes 100 seconds after the previous one.
        if (UnityEngine.Time.time - checkTimer > 100)
        {
            checkTimer = UnityEngine.Time.time;
            CheckRecoveryScript();
        }
    }

    /// <summary>
    /// 检测闲置对象是否可以被真正回收掉
    /// </summary>
    public  void CheckRecoveryScript()
    {
        lock (usingCacheLocker)
        {
            int count = 0;
            foreach (KeyValuePair<Type, List<IScriptPool>> item in m_dPoolIdleCacheDic)
            {
                List<IScriptPool> scriptPools = item.Value;

                if (scriptPools != null)
                {
                    count = scriptPools.Count;

                    for (int i = 0; i < count; i++)
                    {
                        IScriptPool scriptPool = scriptPools[i];

                        //达到回收条件，直接回收
                        if (scriptPool.IsCanRecovery())
                        {
                            scriptPool = null;
                            scriptPools.RemoveAt(i);

                            // Stepping i and count back after RemoveAt keeps the element that
                            // shifted into slot i from being skipped.
                            i--;
                            count--;
                        }
                    }
                }
            }
        }
    }
}
