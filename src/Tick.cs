/*
 * The frame clock every manager hangs its work on. Main calls Update and LateUpdate once a frame.
 * A delegate is registered at most once per list, so adding it again keeps one registration.
 * Callbacks run once after their delay, or every interval when repeating (count 0 means until
 * RemoveCallback). Times come from Time.time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tick
{
    private class CallbackInfo
    {
        public System.Delegate fun;
        public System.Action call;
        public float time;
        public float interval;
        public int count;
        public bool isRepeat;
    }

    private static List<Action> updates = new List<Action>();
    private static List<Action> lateUpdates = new List<Action>();
    private static List<CallbackInfo> callbacks = new List<CallbackInfo>();

    public static void AddUpdate(Action fun)
    {
        if (fun != null && !updates.Contains(fun)) updates.Add(fun);
    }

    public static void RemoveUpdate(Action fun)
    {
        updates.Remove(fun);
    }

    public static void AddLateUpdate(Action fun)
    {
        if (fun != null && !lateUpdates.Contains(fun)) lateUpdates.Add(fun);
    }

    /// <summary>
    /// 延迟delay秒执行一次
    /// </summary>
    public static void AddCallback(Action fun, float delay)
    {
        AddCallback(fun, delay, 1, false);
    }

    /// <summary>
    /// 每interval秒执行一次; isRepeat时执行count次, count为0则一直执行直到RemoveCallback
    /// </summary>
    public static void AddCallback(Action fun, float interval, int count, bool isRepeat)
    {
        if (fun == null) return;
        Add(fun, () => fun(), interval, isRepeat ? count : 1, isRepeat);
    }

    public static void AddCallback<T>(Action<T> fun, T arg, float delay)
    {
        if (fun == null) return;
        Add(fun, () => fun(arg), delay, 1, false);
    }

    /// <summary>
    /// isOnly时同一个方法只保留最后一次的延迟
    /// </summary>
    public static void AddDelayCallback(Action fun, float delay, bool isOnly)
    {
        if (isOnly) RemoveCallback(fun);
        AddCallback(fun, delay);
    }

    public static void RemoveCallback(Action fun)
    {
        callbacks.RemoveAll(c => c.fun.Equals(fun));
    }

    private static void Add(System.Delegate fun, System.Action call, float interval, int count, bool isRepeat)
    {
        CallbackInfo info = new CallbackInfo();
        info.fun = fun;
        info.call = call;
        info.interval = interval;
        info.time = Time.time + interval;
        info.count = count;
        info.isRepeat = isRepeat;
        callbacks.Add(info);
    }

    public static void Update()
    {
        foreach (Action fun in updates.ToArray())
        {
            if (updates.Contains(fun)) fun();
        }
        foreach (CallbackInfo info in callbacks.ToArray())
        {
            if (!callbacks.Contains(info) || Time.time < info.time) continue;
            if (info.isRepeat && info.count != 1)
            {
                if (info.count > 1) info.count--;
                info.time += info.interval;
            }
            else
            {
                callbacks.Remove(info);
            }
            info.call();
        }
    }

    public static void LateUpdate()
    {
        foreach (Action fun in lateUpdates.ToArray())
        {
            if (lateUpdates.Contains(fun)) fun();
        }
    }
}
