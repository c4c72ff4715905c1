/*
 * Records one pending resource load so it can be completed later and then returned to a script
 * pool. Init fills it, SetObj or SetObjs stores the result, CallBack reports it, and Clear resets
 * every field before reuse.
 */
using System;
using UnityEngine;
public class ResLoadInfo : BaseScriptPool
{
    private string m_sPath;
    private string m_sResName;
    private ResHelper.OnResNodeLoadOver callback;
    private ResHelper.OnResObjectsLoadOver objsCallBack;
    private bool m_bIsLoadAll;
    private System.Object m_oParameter;
    private UnityEngine.Object m_oObj;
    private UnityEngine.Object[] m_oObjs;

    public string ResName
    {
        get { return m_sResName; }
    }

    public ResHelper.OnResNodeLoadOver LoadOver
    {
        get { return callback; }
    }

    public ResHelper.OnResObjectsLoadOver ObjsLoadOver
    {
        get { return objsCallBack; }
    }

    public override bool Init(object[] objs)
    {
        // Expects path, callback, parameter, resource name and load-all flag at indexes 0 to 4;
        // fewer than five items leaves the record unchanged and returns false.
        if (objs != null && objs.Length >= 5)
        {
            m_sPath = (string)objs[0];
            m_oParameter = objs[2];
            m_sResName = (string)objs[3];
            m_bIsLoadAll = (bool)objs[4];
            // The flag decides which callback type objs[1] is cast to, so Init sets only one of
            // the two callbacks.
            if (m_bIsLoadAll)
            {
                objsCallBack = (ResHelper.OnResObjectsLoadOver)objs[1];
            }
            else
            {
                callback = (ResHelper.OnResNodeLoadOver)objs[1];
            }
            return true;
        }
        return false;
    }

    public void SetObj(UnityEngine.Object obj)
    {
        m_oObj = obj;
    }
    public void SetObjs(UnityEngine.Object[] objs)
    {
        m_oObjs = objs;
    }

    public void CallBack()
    {
        if (callback != null)
        {
            callback(m_sPath, m_oObj, m_oParameter);
        }
        if (objsCallBack != null)
        {
            objsCallBack(m_sPath, m_oObjs, m_oParameter);
        }
    }

    /// <summary>
    /// Compares with the callback of the kind chosen at Init, letting a caller find the record it
    /// registered.
    /// </summary>
    public bool IsCallBack(object callback)
    {
        if (m_bIsLoadAll)
        { return objsCallBack == (ResHelper.OnResObjectsLoadOver)callback; }
        return this.callback == (ResHelper.OnResNodeLoadOver)callback;
    }

    public override void Clear()
    {
        m_bIsLoadAll = false;
        m_sPath = null;
        m_sResName = null;
        callback = null;
        objsCallBack = null;
        m_oParameter = null;
        m_oObj = null;
        m_oObjs = null;
    }

    public override void RecoveryScriptPool()
    {
        ScriptPool<ResLoadInfo>.RecoveryObject(this);
    }
}
