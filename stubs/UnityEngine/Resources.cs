// Stand-in for the Unity engine: Resources over a plain folder (Resources.RootPath) and TextAsset.
// <root>/<path>.<ext>: .txt/.json/.bytes -> TextAsset, .prefab -> GameObject template (JSON, see Prefab.cs),
// .wav/.ogg/.mp3 -> AudioClip (content ignored). Loaded assets are cached per file; nothing is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }
        public string text { get { return Resources.DecodeText(data); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".prefab", ".txt", ".json", ".bytes", ".wav", ".ogg", ".mp3" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string root;

        // Default: the first folder named Resources found walking up from the program's directory.
        public static string RootPath
        {
            get { return root ?? (root = FindRoot()); }
            set { root = value; cache.Clear(); }
        }

        static string FindRoot()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            foreach (string ext in extensions)
            {
                string file = Path.Combine(RootPath, path + ext);
                if (!cache.TryGetValue(file, out Object asset))
                {
                    if (!File.Exists(file)) continue;
                    asset = LoadAssetFromBytes(Path.GetFileName(file), File.ReadAllBytes(file));
                    cache[file] = asset;
                }
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        // Done at once: the asset is there when the request is returned.
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.SetDone();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        // One file's bytes as an asset, by its extension (also used for asset bundle entries);
        // null for an extension that is not an asset kind known here.
        internal static Object LoadAssetFromBytes(string fileNameWithExtension, byte[] data)
        {
            string name = Path.GetFileNameWithoutExtension(fileNameWithExtension);
            switch (Path.GetExtension(fileNameWithExtension).ToLowerInvariant())
            {
                case ".txt":
                case ".json":
                case ".bytes":
                    return new TextAsset(data) { name = name };
                case ".prefab":
                    return PrefabLoader.Parse(DecodeText(data), name);
                case ".wav":
                case ".ogg":
                case ".mp3":
                    return new AudioClip { name = name };
                default:
                    return null;
            }
        }

        internal static string DecodeText(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
        }
    }
}
