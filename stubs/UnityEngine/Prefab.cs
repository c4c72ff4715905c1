// Stand-in for the Unity engine: reads the stand-in's JSON prefab format into a GameObject template (an asset,
// not live). Format: {"name", "active", "position", "rotation" (Euler degrees), "scale", "tag", "layer",
// "components": [{"type": "BoxCollider", <member>: <value> ...}], "children": [...]}. Members are public
// fields/properties set by reflection; a string for a GameObject/Component member is a child path from the root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Parse(string json, string fileName)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var pending = new List<(object target, JsonElement data)>();
                GameObject root = Build(doc.RootElement, null, fileName, pending);
                foreach (var (target, data) in pending) SetMembers(target, data, root);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, string defaultName, List<(object, JsonElement)> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName, false);
            if (e.TryGetProperty("active", out JsonElement a)) go.SetActiveSilently(a.GetBoolean());
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement r)) go.transform.localRotation = (Quaternion)Convert(r, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out JsonElement s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type t = FindType(typeName);
                    if (t == null) { Debug.LogWarning("Prefab " + defaultName + ": no component type " + typeName); continue; }
                    pending.Add((go.AddComponent(t), c));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, go.transform, "GameObject", pending);
            return go;
        }

        // UnityEngine types first, then any loaded assembly's Component type with that simple (or full) name.
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            Type best = null;
            var engine = typeof(Component).Assembly;
            var assemblies = new List<Assembly> { engine };
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) if (asm != engine) assemblies.Add(asm);
            foreach (Assembly asm in assemblies)
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                foreach (Type t in all)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    { best = t; break; }
                if (best != null) break;
            }
            if (best != null) types[name] = best;
            return best;
        }

        static void SetMembers(object target, JsonElement data, GameObject root)
        {
            Type t = target.GetType();
            foreach (JsonProperty prop in data.EnumerateObject())
            {
                if (prop.Name == "type" && target is Component) continue;
                FieldInfo f = t.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                PropertyInfo p = f == null ? t.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (f == null && (p == null || !p.CanWrite))
                {
                    Debug.LogWarning("Prefab: " + t.Name + " has no settable member " + prop.Name);
                    continue;
                }
                object value = Convert(prop.Value, f != null ? f.FieldType : p.PropertyType, root);
                if (f != null) f.SetValue(target, value); else p.SetValue(target, value);
            }
        }

        static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Quaternion))
            {
                var a = new List<float>();
                foreach (JsonElement x in v.EnumerateArray()) a.Add(x.GetSingle());
                while (a.Count < 3) a.Add(0f);
                if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
                if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
                return a.Count > 3 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                string path = v.GetString();
                Transform found = string.IsNullOrEmpty(path) ? null : path == "." ? root.transform : root.transform.Find(path);
                if (found == null)
                {
                    if (!string.IsNullOrEmpty(path)) Debug.LogWarning("Prefab " + root.name + ": no child " + path);
                    return null;
                }
                return t == typeof(GameObject) ? found.gameObject : (object)found.gameObject.GetComponent(t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement x in v.EnumerateArray()) items.Add(Convert(x, et, root));
                else items.Add(Convert(v, et, root));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object obj = Activator.CreateInstance(t, true);
                SetMembers(obj, v, root);
                return obj;
            }
            throw new FormatException("Prefab: cannot read " + v.GetRawText() + " as " + t.Name);
        }
    }
}
