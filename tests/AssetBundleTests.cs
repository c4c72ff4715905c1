// The asset-bundle code (renrivel) through the stand-in engine: version entries, the
// version merge against lists and bundles laid out in a temporary folder, and loading from bundles.
// The manager is one singleton per process, so each test has its own folders and its own bundle names and
// hashes; only Bundles_LoadWithDependenciesAssetsAndScenes ships a manifest (the manager keeps the first).
using System;
using System.IO;
using System.IO.Compression;
using renrivel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Status = renrivel.NBAssetBundleManager.Status;

namespace Tests
{
    [Collection("game")]
    public class AssetBundleTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
        readonly string oldData = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        readonly string oldDir = Environment.CurrentDirectory;
        readonly int errors = EngineLoop.ErrorCount;

        static NBAssetBundleManager Manager => NBAssetBundleManager.GetSingleton();

        // Persistent data in root/data, streaming assets in root/streaming; download urls are relative to root.
        public AssetBundleTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(root, "data"));
            Application.streamingAssetsPath = Path.Combine(root, "streaming");
            Environment.CurrentDirectory = root;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", oldData);
            Application.streamingAssetsPath = null;
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(root, true);
        }

        void Put(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
            File.WriteAllText(Path.Combine(root, path), text);
        }

        // A stand-in bundle: a zip of (entry, text) pairs.
        void Bundle(string path, params string[] entryThenText)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
            using (ZipArchive zip = ZipFile.Open(Path.Combine(root, path), ZipArchiveMode.Create))
                for (int i = 0; i < entryThenText.Length; i += 2)
                    using (var w = new StreamWriter(zip.CreateEntry(entryThenText[i]).Open())) w.Write(entryThenText[i + 1]);
        }

        static string Local(string name)
        {
            string path = Path.Combine(NBAssetBundleManager.LOCAL_FILE_PATH, name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        // Runs Merge on the manager, frame by frame, until its one callback; gives the manager's status just
        // after the start (it is set to Initialize first, so Completed at the end came through SendMessage).
        static Status Merge(string hash, bool delayDownload)
        {
            int calls = 0;
            Manager.ManagerStatus = Status.Initialize;
            Manager.StartCoroutine(Manager.VersionManager.Merge(hash, delayDownload, () => calls++));
            Status started = Manager.ManagerStatus;
            for (int i = 0; i < 60 && calls == 0; i++) EngineLoop.Step(1f / 30);
            EngineLoop.Step(1f / 30);
            Assert.Equal(1, calls);
            Assert.Equal(Status.Completed, Manager.ManagerStatus);
            return started;
        }

        [Fact]
        public void BundleEntry_ReadsItsLineAndBinaryFormAndLivesInTheLocalFolder()
        {
            var streamed = new GameConfigAssetBundle(" ui , 9f3a , true ");
            var asset = new GameConfigAssetBundle("hero,77");
            var unlisted = new GameConfigAssetBundle("extra" + ",,true");
            Assert.Equal("ui,9f3a,StreamPath", streamed.ToString());
            Assert.Equal("hero,77,Asset", asset.ToString());
            Assert.Equal("extra,,StreamPath", unlisted.ToString());

            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            streamed.WriteTo(bw);
            asset.WriteTo(bw);
            stream.Position = 0;
            var br = new BinaryReader(stream);
            Assert.Equal("ui,9f3a,StreamPath", new GameConfigAssetBundle(br).ToString());
            Assert.Equal("hero,77,Asset", new GameConfigAssetBundle(br).ToString());

            asset.CopyFrom(streamed);
            Assert.Equal("ui,9f3a,StreamPath", asset.ToString());

            Manager.PreprocessData("c1");
            Assert.True(Directory.Exists(Path.Combine(root, "data", "assetbundle")));
            Assert.Equal(Path.Combine(root, "data", "assetbundle", "ui"), Path.GetFullPath(streamed.PathInLocalDisk));
            Assert.Equal(errors, EngineLoop.ErrorCount);
        }

        [Fact]
        public void Merge_DeletesCopiesAndDownloadsThenWritesTheVersionFileItReadsBack()
        {
            Manager.PreprocessData("v1");
            Assert.Equal("NULL", Manager.VersionManager.Hash);
            Assert.Equal("Android/v1/", NBAssetBundleManager.DOWNLOAD_SERVER_PATH);
            Put("Android/v1/v1.txt", "keep,k1\ngone,g1\nst,s1,true\n");
            Put("Android/v1/keep", "keep 1");
            Put("Android/v1/gone", "gone 1");
            Put("streaming/Android/st", "st 1");
            Assert.Equal(Status.ProcessData, Merge("v1", false));
            Assert.Equal("v1", Manager.VersionManager.Hash);
            Assert.Equal(new[] { "keep 1", "gone 1", "st 1" }, new[] { Local("keep"), Local("gone"), Local("st") });

            // v2 drops "gone", keeps "keep" (no longer on the server: a download would empty it), changes
            // "st" and adds four bundles to download (three at a time).
            File.Delete(Path.Combine(root, "Android/v1/keep"));
            Put("Android/v1/v2.txt", "keep,k1\nst,s2,true\nn1,1\nn2,1\nn3,1\nn4,1\n");
            Put("streaming/Android/st", "st 2");
            foreach (string n in new[] { "n1", "n2", "n3", "n4" }) Put("Android/v1/" + n, n);
            Assert.Equal(Status.ProcessData, Merge("v2", false));
            Assert.Null(Local("gone"));
            Assert.Equal(new[] { "keep 1", "st 2", "n1", "n2", "n3", "n4" },
                new[] { Local("keep"), Local("st"), Local("n1"), Local("n2"), Local("n3"), Local("n4") });

            var reader = new GameObject("reader").AddComponent<NBAssetBundleVersionControl>();
            reader.Initialize();
            Assert.Equal("v2", reader.Hash);
            Assert.Equal("st,s2,StreamPath", reader.GetAssetBundleConfig("st").ToString());
            Assert.Equal("n4,1,Asset", reader.GetAssetBundleConfig("n4").ToString());
            Assert.Null(reader.GetAssetBundleConfig("gone"));
            GameObject.Destroy(reader.gameObject);
            Assert.Equal(errors, EngineLoop.ErrorCount);
        }

        [Fact]
        public void Merge_CurrentHashCopiesNothingAndDelayedDownloadsKeepTheOldHash()
        {
            Manager.PreprocessData("b1");
            Put("Android/b1/b1.txt", "bs,1,true");
            Put("streaming/Android/bs", "bs 1");
            Merge("b1", false);

            Put("streaming/Android/bs", "bs 2");
            Assert.Equal(Status.Completed, Merge("b1", false));
            Assert.Equal("bs 1", Local("bs"));

            // b2 with the downloads delayed: the copy is done, the download is not, the hash stays b1.
            Put("Android/b1/b2.txt", "bs,2,true\nbd,1");
            Put("Android/b1/bd", "bd 1");
            Merge("b2", true);
            Assert.Equal("bs 2", Local("bs"));
            Assert.Null(Local("bd"));
            Assert.Equal("b1", Manager.VersionManager.Hash);

            // The same target again finishes the queued download without reading the list again.
            File.Delete(Path.Combine(root, "Android/b1/b2.txt"));
            Merge("b2", false);
            Assert.Equal("bd 1", Local("bd"));
            Assert.Equal("bs 2", Local("bs"));
            Assert.Equal("b2", Manager.VersionManager.Hash);

            // A download that fails (b3), a streaming copy that fails (b4) and a list that can't be read
            // (b5) write nothing, delete nothing and keep the hash at b2.
            Put("Android/b1/b3.txt", "bs,2,true\nbd,1\nbx,1");
            Merge("b3", false);
            Assert.Null(Local("bx"));
            Assert.Null(Manager.VersionManager.GetAssetBundleConfig("bx"));
            Assert.Equal("b2", Manager.VersionManager.Hash);
            Put("Android/b1/b4.txt", "bs,4,true\nbd,1");
            File.Delete(Path.Combine(root, "streaming/Android/bs"));
            Merge("b4", false);
            Assert.Equal("bs 2", Local("bs"));
            Assert.Equal("b2", Manager.VersionManager.Hash);
            Merge("b5", false);
            Assert.Equal(new[] { "bs 2", "bd 1" }, new[] { Local("bs"), Local("bd") });
            Assert.Equal("b2", Manager.VersionManager.Hash);
            Assert.Equal(errors, EngineLoop.ErrorCount);
        }

        [Fact]
        public void Bundles_LoadWithDependenciesAssetsAndScenes()
        {
            Bundle("streaming/Android/Android", "AssetBundleManifest", "lmain:lbase\nlbase\nlscene\namain:abase\nabase\nascene\n");
            Bundle("streaming/Android/lbase", "Assets/base.txt", "base");
            Bundle("streaming/Android/lmain", "Assets/Prefabs/Hero.prefab", "{\"name\": \"Hero\", \"children\": [{\"name\": \"arm\"}]}", "Assets/note.txt", "hello");
            Bundle("streaming/Android/lscene", "Assets/Scenes/level7.unity", "");
            Bundle("data/assetbundle/abase", "Assets/base.txt", "base");
            Bundle("data/assetbundle/amain", "Assets/coin.txt", "coin");
            Bundle("data/assetbundle/ascene", "Assets/Scenes/level8.unity", "");
            Manager.PreprocessData("l1");
            Assert.Equal(new[] { "lbase" }, Manager.GetDependencies("lmain"));

            // Synchronous: the dependency is loaded first; each load adds a reference, an unload takes one
            // from the bundle, and the last one releases it and takes one from its dependency.
            NBLoadedAssetBundle main = Manager.LoadAssetBundle("lmain");
            NBLoadedAssetBundle dep = Manager.GetLoadedAssetBundle("lbase");
            Assert.Equal("base", dep.m_AssetBundle.LoadAsset<TextAsset>("base").text);
            int mainRefs = main.m_ReferencedCount, depRefs = dep.m_ReferencedCount;
            Assert.Equal("arm", Manager.LoadAsset<GameObject>("LMain/hero").transform.GetChild(0).name);
            Assert.Equal("hello", Manager.LoadAsset<TextAsset>("lmain", "note").text);
            Assert.Equal(mainRefs + 2, main.m_ReferencedCount);
            Manager.UnloadAssetBundle("lmain");
            Assert.Equal((mainRefs + 1, depRefs), (main.m_ReferencedCount, dep.m_ReferencedCount));
            Assert.Null(Manager.LoadAssetBundle("lmissing"));
            Bundle("streaming/Android/lmissing", "Assets/late.txt", "late");
            Assert.Equal("late", Manager.LoadAsset<TextAsset>("lmissing", "late").text);
            Manager.LoadScene("lscene", "level7", LoadSceneMode.Single);
            Assert.Equal("level7", SceneManager.GetActiveScene().name);

            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(log);
            try { NBAssetBundleManager.DumpAssetBundleName(main.m_AssetBundle); NBAssetBundleManager.DumpAssetBundleName(null); }
            finally { Console.SetError(stderr); }
            Assert.Equal("DumpAssetBundleName(ab) Count:2\nassets/prefabs/hero.prefab\nassets/note.txt\nDumpAssetBundleName(ab) Assetbundle Is NULL\n",
                log.ToString().Replace(Environment.NewLine, "\n"));
            for (int i = 0; i <= mainRefs; i++) Manager.UnloadAssetBundle("lmain");
            Assert.Null(Manager.GetLoadedAssetBundle("lmain"));
            Assert.Equal(depRefs - 1, dep.m_ReferencedCount);

            // Asynchronous, from the local folder: nothing finishes until the manager's status is Completed.
            Manager.ManagerStatus = Status.ProcessData;
            NBLoadAssetFromAssetBundle coin = Manager.LoadAssetAsync("amain", "coin");
            NBAssetBundleLoadOperation amain = Manager.LoadAssetBundleAsync("amain");
            NBLoadSceneFromAssetBundle scene = Manager.LoadSceneAsync("ascene", "level8");
            EngineLoop.Step(1f / 30);
            Assert.False(coin.IsDone() || amain.IsDone() || scene.IsDone());
            Manager.ManagerStatus = Status.Completed;
            EngineLoop.Step(1f / 30);
            Assert.True(amain.IsDone() && scene.IsDone());
            Assert.Equal("coin", coin.GetAsset<TextAsset>().text);
            Assert.NotNull(Manager.GetLoadedAssetBundle("abase"));
            Assert.Equal("level8", SceneManager.GetActiveScene().name);
            Assert.Equal(errors, EngineLoop.ErrorCount);
        }
    }
}
