// Stand-in for the Unity engine's asset bundles: AssetBundle, AssetBundleManifest and the two requests.
// Bundle format (the stand-in's own, plain enough for a test to write): a zip file (System.IO.Compression)
// whose entries are the assets, at any folder path inside the zip, e.g. "Assets/Prefabs/zuihan.prefab".
// Each entry becomes an asset the way Resources turns a file into one (.txt/.json/.bytes TextAsset,
// .prefab GameObject template, .wav/.ogg/.mp3 AudioClip); `.unity` entries are scenes (GetAllScenePaths gives
// their entry paths; they are not assets). The manifest bundle holds an entry named exactly
// `AssetBundleManifest` (no extension), plain UTF-8 text, one line per bundle:
//     name:dep1,dep2        (direct dependencies; "name:" or "name" alone when it has none; blank lines skipped)
// and LoadAsset<AssetBundleManifest>("AssetBundleManifest") returns it. GetAllDependencies gives the
// transitive dependencies. Asset names match case-insensitively, with or without folder and extension.
// Loading is synchronous (the async requests are done at once); no compression choices, no CRC, no caching,
// no check against loading the same bundle twice.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        // Bundles loaded and not unloaded (SceneManager looks for scenes in them).
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(); // entry path -> content
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();  // entry path -> asset made

        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.SetDone();
            return request;
        }

        // Reads a zip image; null (with an error logged) when it is not one.
        internal static AssetBundle FromBytes(byte[] bytes, string bundleName)
        {
            var bundle = new AssetBundle { name = bundleName ?? "" };
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue; // folder entry
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.entries[e.FullName.Replace('\\', '/')] = ms.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Unable to read header from archive file: " + bundleName);
                return null;
            }
            loaded.Add(bundle);
            return bundle;
        }

        static bool IsScene(string entry) => entry.EndsWith(".unity", StringComparison.OrdinalIgnoreCase);

        // The entry an asset name designates: full path, path without extension, file name, or file name
        // without extension, compared case-insensitively, in that order of preference.
        string FindEntry(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) return null;
            assetName = assetName.Replace('\\', '/');
            var names = entries.Keys.Where(k => !IsScene(k)).ToList();
            Func<string, string>[] forms =
            {
                k => k,
                k => StripExtension(k),
                k => k.Substring(k.LastIndexOf('/') + 1),
                k => StripExtension(k.Substring(k.LastIndexOf('/') + 1)),
            };
            foreach (var form in forms)
            {
                string hit = names.FirstOrDefault(k => string.Equals(form(k), assetName, StringComparison.OrdinalIgnoreCase));
                if (hit != null) return hit;
            }
            return null;
        }

        static string StripExtension(string path)
        {
            int dot = path.LastIndexOf('.');
            return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
        }

        Object AssetOf(string entry)
        {
            Object asset;
            if (assets.TryGetValue(entry, out asset)) return asset;
            string file = entry.Substring(entry.LastIndexOf('/') + 1);
            if (file == "AssetBundleManifest")
                asset = AssetBundleManifest.Parse(Resources.DecodeText(entries[entry]));
            else
                asset = Resources.LoadAssetFromBytes(file, entries[entry]);
            assets[entry] = asset;
            return asset;
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            string entry = FindEntry(name);
            if (entry == null) return null;
            Object asset = AssetOf(entry);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            Object asset = LoadAsset(name);
            var request = new AssetBundleRequest { asset = asset, allAssets = asset != null ? new[] { asset } : new Object[0] };
            request.SetDone();
            return request;
        }

        // Lower-case entry paths of the assets (scenes excluded), as Unity lists them.
        public string[] GetAllAssetNames() => entries.Keys.Where(k => !IsScene(k)).Select(k => k.ToLowerInvariant()).ToArray();

        public string[] GetAllScenePaths() => entries.Keys.Where(IsScene).ToArray();

        // Drops the bundle's contents; assets already handed out stay usable either way.
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            entries.Clear();
            assets.Clear();
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();

        internal static AssetBundleManifest Parse(string text)
        {
            var m = new AssetBundleManifest { name = "AssetBundleManifest" };
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                string bundle = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                string rest = colon < 0 ? "" : line.Substring(colon + 1);
                m.deps[bundle] = rest.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
            return m;
        }

        public string[] GetAllAssetBundles() => deps.Keys.ToArray();

        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Stack<string>(new[] { assetBundleName });
            while (todo.Count > 0)
            {
                string[] direct;
                if (!deps.TryGetValue(todo.Pop(), out direct)) continue;
                foreach (string d in direct)
                    if (d != assetBundleName && !all.Contains(d)) { all.Add(d); todo.Push(d); }
            }
            return all.ToArray();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }
}
