/*
 * Small helpers shared by the game: saved integers, parenting, layer and tag over a transform
 * (and its children when asked), finding a child at any depth, and taking a pooled script.
 */
using UnityEngine;

public static class GameUtils
{
    public static int GetPlayerPrefsInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// Each set is saved at once. GetPlayerPrefsInt gives 0 for a key that was never set.
    /// </summary>
    public static void SetPlayerPrefsInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// worldPositionStays is false, so the child keeps its local position, rotation and scale under
    /// the new parent instead of its world ones.
    /// </summary>
    public static void SetParent(Transform child, Transform parent)
    {
        child.SetParent(parent, false);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        // This overload always applies the layer to every child as well.
        SetLayer(go.transform, (SpriteLayerEnum)layer, true);
    }

    public static void SetLayer(Transform tran, SpriteLayerEnum layer, bool children = false)
    {
        tran.gameObject.layer = (int)layer;
        if (children)
        {
            for (int i = 0; i < tran.childCount; i++)
            {
                SetLayer(tran.GetChild(i), layer, true);
            }
        }
    }

    public static void SetTag(Transform tran, string tag, bool children = false)
    {
        tran.gameObject.tag = tag;
        if (children)
        {
            for (int i = 0; i < tran.childCount; i++)
            {
                SetTag(tran.GetChild(i), tag, true);
            }
        }
    }

    /// <summary>
    /// 查找任意深度的子节点(包括隐藏的)
    /// </summary>
    public static Transform FindChildByName(Transform parent, string name)
    {
        if (parent == null)
        {
            return null;
        }
        // The search is depth first: each child is compared, then its whole subtree, before the
        // next sibling. With two matches, the one reached first wins, and parent itself is never
        // compared. GetChild includes inactive children, which is how hidden objects are found.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T OnGetIdleObject<T>(params object[] objs) where T : class, IScriptPool, new()
    {
        return ScriptPool<T>.GetIdleObject(objs);
    }
}
