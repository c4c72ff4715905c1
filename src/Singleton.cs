/*
 * Lazy singleton base. The instance getter creates T through its public parameterless constructor,
 * and the constructor records the first instance and throws on any second construction. Dispose
 * resets the instance so the next access builds a new one.
 */
using UnityEngine;
using System;

public abstract class Singleton<T>
{
    private static T _instance;

    public Singleton()
    {
        if (_instance != null)
        {
            throw new Exception(typeof(T) + "单例！");
        }
        _instance = (T)(object)this;
    }
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Activator.CreateInstance(typeof(T));
            }
            return _instance;
        }
    }

    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public virtual void Dispose()
    {
        _instance = default(T);
    }
}
