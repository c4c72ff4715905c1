// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement). A scene exists when a loaded
// stand-in asset bundle holds a `<name>.unity` entry; loading one only records it as the active scene and logs.
// No scene content is built and nothing is unloaded (Single and Additive behave alike).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, string path) { this.name = name; this.path = path; }
        public string name { get; }
        public string path { get; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene("", "");

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string path = Find(sceneName);
            if (path != null) Activate(path, mode);
        }

        // Null when the scene is unknown, as in Unity.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string path = Find(sceneName);
            return path == null ? null : new SceneLoadOperation(path, mode);
        }

        // The scene entry path for a name ("level1") or a path ("Assets/Scenes/level1.unity"), case-insensitive.
        static string Find(string sceneName)
        {
            string path = AssetBundle.loaded.SelectMany(b => b.GetAllScenePaths()).FirstOrDefault(p =>
                string.Equals(Path.GetFileNameWithoutExtension(p), sceneName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(p, sceneName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(p, sceneName + ".unity", StringComparison.OrdinalIgnoreCase));
            if (path == null)
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return path;
        }

        internal static void Activate(string path, LoadSceneMode mode)
        {
            active = new Scene(Path.GetFileNameWithoutExtension(path), path);
            Debug.Log("SceneManager: loaded scene " + active.name + " (" + mode + ")");
        }

        // Loaded at once (progress 0.9); it activates (records the scene) as soon as allowSceneActivation is
        // true when it is set or the operation is polled, then reports isDone and progress 1.
        sealed class SceneLoadOperation : AsyncOperation
        {
            readonly string path;
            readonly LoadSceneMode mode;
            readonly bool ready;

            public SceneLoadOperation(string path, LoadSceneMode mode)
            {
                this.path = path;
                this.mode = mode;
                ready = true;
            }

            public override bool allowSceneActivation
            {
                get { return base.allowSceneActivation; }
                set { base.allowSceneActivation = value; Check(); }
            }

            public override bool isDone { get { Check(); return base.isDone; } }
            public override float progress { get { Check(); return base.progress; } }

            void Check()
            {
                if (!ready || base.isDone) return;
                if (base.allowSceneActivation) { Activate(path, mode); SetDone(); }
                else base.progress = 0.9f;
            }
        }
    }
}
