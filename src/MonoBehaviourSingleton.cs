/*
 * GetSingleton returns the stored component. Otherwise it creates a GameObject named after T, adds
 * T to it and, in play mode, marks it DontDestroyOnLoad. Unity's overloaded truth test treats a
 * destroyed component as absent, which also triggers a new one.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T:MonoBehaviourSingleton<T>
{

    /// <summary>
    /// 实例
    /// </summary>
    public static T instance;

    /// <summary>
    /// 获取实例
    /// </summary>
    public static T GetSingleton()
    {
        if (!instance)
        {
            //动态创建单例
            GameObject obj = new GameObject(typeof(T).Name);
            if (!obj)
            {
                throw new System.NullReferenceException();
            }

            instance = obj.AddComponent<T>();

            if (Application.isPlaying)
            {
                DontDestroyOnLoad(obj);
            }
        }

        return instance;
    }
}
