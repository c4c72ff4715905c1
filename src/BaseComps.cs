/*
 * Attaches per-type behaviour objects to a pooled sprite container. AddSpriteComp creates at most
 * one component per exact type, links it to the container and its transform, then calls OnAdded.
 * Removal, cleanup and a push to the pool call OnRemoved. Components reach their siblings through
 * their master container, and the container replays OnAdded or OnRemoved on every held component
 * when it leaves or enters the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SpriteComp : TEventDispatcher
{
    internal SpriteCompContainer master;
    public Transform cachedTrm;
    public ulong ID;

    public abstract void OnAdded();
    public abstract void OnRemoved();

    protected SpriteComp()
    {
    }

    /// <summary>
    /// Returns null while detached, that is, before AddSpriteComp links master or after removal
    /// unlinks it.
    /// </summary>
    public T GetSpriteComp<T>() where T : SpriteComp
    {
        if (master != null)
            return master.GetSpriteComp<T>();
        return default(T);
    }

    /// <summary>
    /// Needs an attached master. Reads the type stored by Init, which stays -1 until Init receives
    /// the four-value form.
    /// </summary>
    public int SpriteType
    {
        get
        {
            return master.tType;
        }
    }

}

#region container
public class SpriteCompContainer : BaseScriptPool
{
    public ulong guid;
    public ulong tID;

    public GameObject gameObject;
    public Transform cachedTrm;

    /// <summary>
    /// Keyed by typeof(T).GetHashCode(), so a lookup matches only the exact registered type; asking
    /// for a base class does not find a derived component.
    /// </summary>
    private Dictionary<int, SpriteComp> compDict = new Dictionary<int, SpriteComp>();

    public int tType = -1;

    public int pickLayer = -1;

    public SpriteCompContainer()
    {
    }

    public string name
    {
        get { return gameObject != null ? gameObject.name : string.Empty; }
    }

    protected void CleanSpriteComps()
    {
        var enumer = compDict.GetEnumerator();
        while (enumer.MoveNext())
        {
            var one = enumer.Current.Value;
            one.OnRemoved();
            one.master = null;
            one.cachedTrm = null;
            one.ID = 0;
        }
        compDict.Clear();
    }

    /// <summary>
    /// With four or more values it sets the IDs, type and transform, then re-runs OnAdded on
    /// existing components; the casts must match the boxed types (ulong, int, ulong, Transform) or
    /// they throw InvalidCastException. A single true value succeeds without touching any field,
    /// and anything else returns false.
    /// </summary>
    public override bool Init(object[] objs)
    {
        if (objs != null)
        {
            this.recoveryTimeMargin = float.MaxValue;
            if (objs.Length > 3)
            {
                this.tID = (ulong)objs[0];
                this.tType = (int)objs[1];
                this.guid = (ulong)objs[2];
                this.cachedTrm = (Transform)objs[3];
                OnAfterPopFromPool();
                return true;
            }
            else if (objs.Length == 1 && (bool)objs[0])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A second call for the same type returns the existing instance without calling OnAdded again.
    /// cachedTrm is copied before OnAdded so the component can already use it there.
    /// </summary>
    public T AddSpriteComp<T>() where T : SpriteComp, new()
    {
        T comp = default(T);
        comp = GetSpriteComp<T>();
        if (comp != null)
        {
            return comp;
        }
        #region
        var type = typeof(T);
        comp = new T();
        compDict[type.GetHashCode()] = comp;
        comp.master = this;
        comp.cachedTrm = this.cachedTrm;
        comp.OnAdded();
        return comp;
        #endregion
    }

    /// <summary>
    /// Unlike CleanSpriteComps, this leaves the component's ID unchanged.
    /// </summary>
    public void RemoveSpriteComp<T>() where T : SpriteComp
    {
        var comp = this.GetSpriteComp<T>();

        if (comp != null)
        {
            comp.OnRemoved();
            comp.master = null;
            comp.cachedTrm = null;
            compDict.Remove(typeof(T).GetHashCode());
        }
    }

    public T GetSpriteComp<T>() where T : SpriteComp
    {
        var t = typeof(T);
        SpriteComp comp;
        compDict.TryGetValue(t.GetHashCode(), out comp);
        return comp as T;
    }


    public static void Destroy(UnityEngine.Object obj, float t = 0)
    {
        if (obj != null)
        {
            UnityEngine.Object.Destroy(obj, t);
        }
    }

    public T[] GetComponentsInChildren<T>()
    {
        return gameObject != null ? gameObject.GetComponentsInChildren<T>() : null;
    }

    public Transform transform
    {
        get { return cachedTrm; }
    }

    public SpriteCompContainer comp
    {
        get { return this; }
    }

    /// <summary>
    /// The dictionary is not cleared on a push to the pool, so components survive pooling and
    /// receive OnAdded again when Init pops the container.
    /// </summary>
    public void OnAfterPopFromPool()
    {
        foreach (var one in compDict.Values)
        {
            one.OnAdded();
        }
    }

    public void OnBeforePushToPool()
    {
        foreach (var one in compDict.Values)
        {
            one.OnRemoved();
        }
    }
}
#endregion
