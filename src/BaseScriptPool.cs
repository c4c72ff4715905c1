/*
 * Base class for objects kept by ScriptPool. Init runs when an object is handed out and Clear runs
 * when it is returned. The idle flag, idle start time and timeout decide when PoolData's sweep may
 * drop an idle object.
 */
using System;
using UnityEngine;

public class BaseScriptPool : IScriptPool
{

    public BaseScriptPool()
    {



    }
    /// <summary>
    /// 从池中分配对象之后，会调用此方法。可以理解为构造方法
    /// </summary>
    public virtual bool Init(params System.Object[] obj)
    {
        return true;
    }

    /// <summary>
    /// 当对象被回收后，会调用此方法。建议在此方法中释放对象占用的资源
    /// </summary>
    public virtual void Clear()
    {

    }

    /// <summary>
    /// 系统调用此方法回收对象
    /// </summary>
    public virtual void RecoveryScriptPool()
    {
      

    }

    #region 回收相关

    public  bool IsIdle
    {
        set;
        get;
    }


    public DateTime idleStartTime
    {
        set;
        get;
    }

    public float recoveryTimeMargin
    {
        set;
        get;
    }


    /// <summary>
    /// 检测对象是否可以被回收，此时检测间隔时间，达到一定的条件才可回收
    /// </summary>
    /// <returns></returns>
    public bool IsCanRecovery()
    {
        // Objects in use never qualify. A margin of zero becomes 200 seconds. For example, an
        // object idle for 250 seconds returns true, while one idle for 150 seconds returns false.
        if (IsIdle)
        {
            double time = (DateTime.Now - idleStartTime).TotalSeconds;
            if (recoveryTimeMargin == 0)
            {
                recoveryTimeMargin = 200;
            }

            //达到回收时间，直接回收
            if (time > recoveryTimeMargin)
            {

                return true;
            }
        }
        return false;
    }


    #endregion
}
