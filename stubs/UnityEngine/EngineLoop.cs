// Stand-in for the Unity engine: the frame loop, driven from outside (the host, tests) with Step(deltaTime).
// Unity has no such class; it plays the player loop's part: time, physics, Start/Update/LateUpdate,
// coroutines, activation messages (Awake, OnEnable, OnDisable) and end-of-frame destruction.
// Exceptions thrown by game code are logged (as Unity does) and counted, not rethrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static int serial;  // counts coroutine passes, so that a yield waits for a later pass

        enum Phase { Fixed, Update }

        // Exceptions thrown by game code inside the loop (logged to standard error as they happen).
        public static int ErrorCount { get; private set; }
        public static Exception LastError { get; private set; }

        // One frame: time, physics, WaitForFixedUpdate coroutines, Start, Update, coroutines, LateUpdate,
        // then the destruction of what was destroyed this frame.
        public static void Step(float deltaTime)
        {
            // Physics.Step runs once per call with the whole frame's delta, and no FixedUpdate
            // message is sent; Unity runs physics at a fixed interval, zero or more times a frame,
            // and calls FixedUpdate before each physics step.
            Time.Advance(deltaTime);
            Physics.Step(Time.deltaTime);
            RunCoroutines(Phase.Fixed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Runs(mb)) { mb.started = true; CallMessage(mb, "Start", null, false); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) CallMessage(mb, "Update", null, false);
            RunCoroutines(Phase.Update);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) CallMessage(mb, "LateUpdate", null, false);
            RunDestroys();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.isActiveAndEnabled; }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            foreach (Component c in g.components)
                if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        // Awake / OnEnable / OnDisable for the tree under go, after its active state may have changed.
        internal static void RefreshActivation(GameObject go)
        {
            if (go.isAsset) return;
            var all = new List<GameObject>();
            go.Collect(all);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray()) RefreshComponent(c);
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.isAsset) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null, false);
                if (mb.destroyed) return;
                active = mb.gameObject.activeInHierarchy;
            }
            bool want = active && mb.enabled;
            if (want && !mb.onEnableCalled) { mb.onEnableCalled = true; CallMessage(mb, "OnEnable", null, false); }
            else if (!want && mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable", null, false); }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            return methodCache[(type, name)] = list.ToArray();
        }

        // Calls the named method on c if it has one (with one argument when it takes one). A method that
        // returns IEnumerator (a Start written as a coroutine) is started as a coroutine.
        internal static void CallMessage(Component c, string name, object arg, bool withArg)
        {
            MethodInfo[] methods = FindMethods(c.GetType(), name);
            if (methods.Length == 0) return;
            MethodInfo m = Array.Find(methods, x => x.GetParameters().Length == (withArg && arg != null ? 1 : 0))
                ?? Array.Find(methods, x => x.GetParameters().Length == 0)
                ?? methods[0];
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Report(ex); }
        }

        internal static void Report(Exception e)
        {
            ErrorCount++;
            LastError = e;
            Debug.LogException(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                if (c.waiter != null && !c.waiter.done && !c.waiter.owner.destroyed) Advance(c.waiter);
                return;
            }
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
            c.waitingOn = y;
            c.yieldFrame = Time.frameCount;
            c.yieldSerial = serial;
            if (y is Coroutine child && !child.done) child.waiter = c;
        }

        static void RunCoroutines(Phase phase)
        {
            serial++;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, phase)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            bool later = serial > c.yieldSerial, nextFrame = Time.frameCount > c.yieldFrame;
            switch (c.waitingOn)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
                case AsyncOperation op: return phase == Phase.Update && nextFrame && op.isDone;
                case Coroutine child: return phase == Phase.Update && nextFrame && child.done;
                default: return phase == Phase.Update && nextFrame;
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                var (obj, time) = pendingDestroy[i];
                if (time > Time.time) continue;
                pendingDestroy.RemoveAt(i--);
                DestroyNow(obj);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                go.Collect(all);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                foreach (GameObject g in all) g.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) { mb.onEnableCalled = false; CallMessage(mb, "OnDisable", null, false); }
                if (mb.awoken) CallMessage(mb, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }
    }
}
