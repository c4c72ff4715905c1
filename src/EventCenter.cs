/*
 * Game-wide events by EGameEvent id. Each id keeps one combined delegate; Broadcast calls the
 * listeners of that id with the given arguments, and does nothing when nobody listens.
 */
using System.Collections.Generic;

public static class EventCenter
{
    private static Dictionary<EGameEvent, System.Delegate> listeners = new Dictionary<EGameEvent, System.Delegate>();

    /// <summary>
    /// Delegate.Combine of null and handler gives handler alone, so the first listener starts the
    /// entry and later ones are appended. The same handler added twice runs twice. A second
    /// Callback type under one id makes Combine throw.
    /// </summary>
    private static void Add(EGameEvent eventType, System.Delegate handler)
    {
        System.Delegate d;
        listeners.TryGetValue(eventType, out d);
        listeners[eventType] = System.Delegate.Combine(d, handler);
    }

    public static void AddListener(EGameEvent eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(EGameEvent eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    /// <summary>
    /// Listeners of the id run in the order they were added.
    /// </summary>
    public static void Broadcast(EGameEvent eventType)
    {
        System.Delegate d;
        // The type test skips the call when the id's listeners take other arguments, so a
        // mismatched Broadcast does nothing instead of throwing.
        if (listeners.TryGetValue(eventType, out d) && d is Callback)
        {
            ((Callback)d)();
        }
    }

    public static void Broadcast<T>(EGameEvent eventType, T arg1)
    {
        System.Delegate d;
        if (listeners.TryGetValue(eventType, out d) && d is Callback<T>)
        {
            ((Callback<T>)d)(arg1);
        }
    }

    public static void Broadcast<T, U>(EGameEvent eventType, T arg1, U arg2)
    {
        System.Delegate d;
        if (listeners.TryGetValue(eventType, out d) && d is Callback<T, U>)
        {
            ((Callback<T, U>)d)(arg1, arg2);
        }
    }
}
