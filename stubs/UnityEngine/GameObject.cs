// Stand-in for the Unity engine: GameObject (components, active flags, tag/layer, Find, SendMessage).
// A GameObject is either live (in the one scene, seen by Find and the frame loop) or an asset (a prefab
// template loaded from Resources or a bundle: never awoken, never updated). No scenes, no hide flags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { MakeLive(); }
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            MakeLive();
        }

        // Not yet live: components added now get no Awake until MakeLive (or never, for an asset).
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = true;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        // Makes this tree live: registered with the frame loop, then Awake/OnEnable where active.
        internal void MakeLive()
        {
            if (destroyed) return;
            var all = new List<GameObject>();
            Collect(all);
            foreach (GameObject g in all)
            {
                if (!g.isAsset) continue;
                g.isAsset = false;
                EngineLoop.Register(g);
            }
            EngineLoop.RefreshActivation(this);
        }

        internal void Collect(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform c in transform.children) c.gameObject.Collect(into);
        }

        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.RefreshActivation(this);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset)
            {
                if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
                EngineLoop.RefreshComponent(c);
            }
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.children.AddRange(old.children);
            foreach (Transform c in t.children) c.parentTransform = t;
            if (old.parentTransform != null)
            {
                int i = old.parentTransform.children.IndexOf(old);
                old.parentTransform.children[i] = t;
                t.parentTransform = old.parentTransform;
            }
            components[components.IndexOf(old)] = t;
            transform = t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            AddInChildren(list, includeInactive);
            return list.ToArray();
        }

        void AddInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in transform.children) child.gameObject.AddInChildren(list, includeInactive);
        }

        /// <summary>
        /// Inactive objects are searched here too; Unity's overload without includeInactive returns
        /// only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Calls the named method (public or not) on every component of this object.
        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// Components are called whether or not this object is active, and a name that no component
        /// receives is silently ignored; Unity sends no messages to inactive objects and, by
        /// default, logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed) EngineLoop.CallMessage(c, methodName, value, true);
        }

        // The first live active object with this name.
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineLoop.objects)
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
