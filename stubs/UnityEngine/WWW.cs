// Stand-in for the Unity engine's WWW: local files only. A url with no scheme, or with file://, is a path read
// at once (isDone is true straight away); a missing file, or any other scheme (there is no network here), sets
// `error` and leaves `bytes` empty. `assetBundle` reads the bytes as a stand-in bundle (see AssetBundle.cs).
// No caching by version, no headers, no upload.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url)
        {
            this.url = url;
            string path = url ?? "";
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = path.Substring("file://".Length);
            if (path.Contains("://"))
                error = "Cannot connect to destination host (no network in the stand-in): " + url;
            else if (!File.Exists(path))
                error = "Cannot read file: " + path;
            else
                bytes = File.ReadAllBytes(path);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Resources.DecodeText(bytes);
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;

        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead)
                {
                    bundleRead = true;
                    if (error == null) bundle = AssetBundle.FromBytes(bytes, Path.GetFileName(url));
                }
                return bundle;
            }
        }

        public void Dispose() { }
    }
}
