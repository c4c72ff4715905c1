  /*
   * Holds one pending object-load request as a poolable record. Init fills it from a positional
   * argument array, SetObj stores the loaded result, and CallBack hands the path, result and
   * parameter to the stored delegate. RecoveryScriptPool then returns it to ScriptPool, which
   * calls Clear so no request data carries into the next reuse.
   */
  using System;
using UnityEngine;


public class ResObjectLoadInfo : BaseScriptPool
{
    public string m_sPath;
    private string m_sResName;
    private ResHelper.OnObjectLoadOver callback;
    private bool m_bIsCompress;
    private object m_oParameter;
    private System.Object m_oObj;

    public string ResName
    {
        get { return m_sResName; }
    }

    public ResHelper.OnObjectLoadOver LoadOver
    {
        get
        {
            return callback;
        }
    }

    public bool IsCompress
    {
        get
        {
            return m_bIsCompress;
        }
    }

    /// <summary>
    /// Expects objs as path, callback, parameter, resource name and an optional compress flag.
    /// Fewer than four items returns false, which makes ScriptPool hand back null. A wrong type in
    /// any slot throws InvalidCastException from the cast.
    /// </summary>
    public override bool Init(params System.Object[] objs)
    {
        if (objs != null && objs.Length >= 4)
        {
            m_sPath = (string)objs[0];
            callback = (ResHelper.OnObjectLoadOver)objs[1];
            m_oParameter = objs[2];
            m_sResName = (string)objs[3];
            if (objs.Length >= 5)
            {
                m_bIsCompress = (bool)objs[4];
            }

            return true;
        }

        return false;
    }

    public void SetObj(object obj)
    {
        m_oObj = obj;
    }

    public void CallBack()
    {

        if (callback != null)
        {
            callback(m_sPath, m_oObj, m_oParameter);
        }

    }

    public override void Clear()
    {
        m_sPath = null;
        m_sResName = null;
        callback = null;
        m_oParameter = null;
        m_oObj = null;
        m_bIsCompress = false;
    }



    public override void RecoveryScriptPool()
    {
        ScriptPool<ResObjectLoadInfo>.RecoveryObject(this);
    }
}
