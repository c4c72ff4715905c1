/*
 * Singleton MonoBehaviour that tracks which asset bundles are in memory, their dependency lists
 * from the main manifest, and the asynchronous load operations in flight. PreprocessData must run
 * first: it fills the static path fields, creates the local folder, initialises the version
 * manager, loads the manifest that builds the dependency table, and switches the status to
 * Completed. Update drives pending operations and drops finished ones only in the Completed state.
 * Synchronous loads handle dependencies first and keep a reference count per bundle.
 * UnloadAssetBundle reverses that, unloading a bundle and releasing its dependencies when the
 * count reaches zero.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

namespace renrivel
{
    public class NBAssetBundleManager : MonoBehaviour
    {
        private const string FOLDER_ASSET_BUNDLE = "assetbundle/";
        private const string FILE_SERVER_PATH = "";

        private const string FILE_MANIFEST = "manifest";

        /// <summary>
        /// Version hash set by PreprocessData; it becomes a segment of the download server path.
        /// </summary>
        private string hash_version;

        /// <summary>
        /// Opens the file for writing from its start: an existing file is truncated to zero length,
        /// and a missing one is created.
        /// </summary>
        public static FileStream OpenFileToWrite(string path)
        {
            if(File.Exists(path))
            {
                Debug.Log("OpenFileToWrite Truncate " + path);
                return new FileStream(path, FileMode.Truncate, FileAccess.Write);
            }
            else
            {
                Debug.Log("OpenFileToWrite CreateNew " + path);
                return new FileStream(path, FileMode.CreateNew);
            }
        }

        public NBAssetBundleVersionControl VersionManager
        {
            get;
            protected set;
        }

        /// <summary>
        /// Wraps the bundle with an initial reference count of 1 and indexes it by name;
        /// Dictionary.Add throws if the name is already present.
        /// </summary>
        public NBLoadedAssetBundle AddLoadedAssetBundle(string assetBundleName, AssetBundle bundle)
        {
            NBLoadedAssetBundle loadedAssetBundle = new NBLoadedAssetBundle(bundle);

            Debug.Log("AddLoadedAssetBundle : " + assetBundleName + "," + loadedAssetBundle);
            _LoadedAssetBundles.Add(assetBundleName, loadedAssetBundle);

            return loadedAssetBundle;
        }
        /// <summary>
        /// Returns the bundle only when every dependency listed for it is also in memory; a loaded
        /// bundle with an unloaded dependency yields null. A bundle without a dependency entry
        /// returns whatever the lookup found, possibly null.
        /// </summary>
        public NBLoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            NBLoadedAssetBundle abBundle = null;
            _LoadedAssetBundles.TryGetValue(assetBundleName, out abBundle);
            if (assetBundleName == null)
                return null;

            //自己没加载 依赖也不能生成
            string[] dependencies = null;
            if (!_Dependencies.TryGetValue(assetBundleName, out dependencies))
                return abBundle;

            //判断下是否依赖包是否加载，如果依赖包没加载，也不能生成
            foreach (var dependency in dependencies)
            {
                NBLoadedAssetBundle dependentAssetBundle = null;
                _LoadedAssetBundles.TryGetValue(dependency, out dependentAssetBundle);
                if (dependentAssetBundle == null)
                    return null;
            }
            return abBundle;
        }


        public Status ManagerStatus
        {
            get;
            set;
        }

        private static string _PLATFORM_NAME = string.Empty;
        private static string PLATFORM_NAME
        {
            get
            {
                return _PLATFORM_NAME;
            }
        }

        private static string _DOWNLOAD_SERVER_PATH = string.Empty;
        public static string DOWNLOAD_SERVER_PATH
        {
            get
            {
                return _DOWNLOAD_SERVER_PATH;
            }
        }

        private static string _LOCAL_FILE_PATH = string.Empty;

        public static string LOCAL_FILE_PATH
        {
            get
            {
                return _LOCAL_FILE_PATH;
            }
        }

        private static string _LOCAL_STREAM_PATH = string.Empty;
        public static string LOCAL_STREAM_PATH
        {
            get
            {
                return _LOCAL_STREAM_PATH;
            }
            
        }

        private static NBAssetBundleManager _Manager = null;

        /// <summary>
        /// Created lazily on the first call. Awake runs inside AddComponent, so VersionManager
        /// already exists when this returns. DontDestroyOnLoad keeps the manager and its tables
        /// across scene loads.
        /// </summary>
        public static NBAssetBundleManager GetSingleton()
        {
            if (_Manager == null)
            {
                GameObject obj = new GameObject("NBAssetBundleManager");
                _Manager = obj.AddComponent<NBAssetBundleManager>();
                GameObject.DontDestroyOnLoad(obj);
            }

            return _Manager;
        }


        private AssetBundleManifest _AssetBundleManifest = null;
        public AssetBundleManifest AssetBundleManifestObject
        {
            get
            {
                return _AssetBundleManifest;
            }

            set
            {
                // Accepted only while no manifest is stored and later assignments are ignored, so
                // UpdateDependencies never adds the same keys twice.
                if (_AssetBundleManifest == null)
                {
                    _AssetBundleManifest = value;
                    UpdateDependencies();
                }                
            }
        }


        //这些AssetBundle 已经加载到内存里,SceneManager.LoadScene 后可能会重新排序，保险起见 用单独字段存起来
        private Dictionary<string, NBLoadedAssetBundle> _LoadedAssetBundles = new Dictionary<string, NBLoadedAssetBundle>();
        /// <summary>
        /// Bundle name to its full dependency list; only bundles with at least one dependency get
        /// an entry.
        /// </summary>
        private Dictionary<string, string[]> _Dependencies = new Dictionary<string, string[]>();

        //异步加载 AssetBundle 
        private Dictionary<string, NBAssetBundleLoadOperation> _AssetBundleLoadingOperations = new Dictionary<string, NBAssetBundleLoadOperation>();

        /// <summary>
        /// Returns null for a bundle without dependencies, because such bundles have no entry.
        /// </summary>
        public string[] GetDependencies(string name)
        {
            string[] dependencies = null;
            _Dependencies.TryGetValue(name, out dependencies);
            return dependencies;
        }

        /// <summary>
        /// Fills _Dependencies from the manifest. GetAllDependencies returns direct and indirect
        /// dependencies, so each entry is the full list the bundle needs. The concatenated string
        /// only feeds the log.
        /// </summary>
        void UpdateDependencies()
        {
            Debug.Log("UpdateDependencies()");
            string[] names = AssetBundleManifestObject.GetAllAssetBundles();
            foreach (string name in names)
            {
                string[] dependencies = AssetBundleManifestObject.GetAllDependencies(name);
                if (dependencies != null && dependencies.Length > 0)
                {
                    string szDependenceName = string.Empty;
                    foreach(string dependencie in dependencies)
                    {
                        szDependenceName = szDependenceName + dependencie + ",";
                    }
                    Debug.Log(name + ":" + szDependenceName);
                    _Dependencies.Add(name, dependencies);
                }
                else
                {
                    Debug.Log(name+"don't have dependencies");
                }
            }
        }

        private string m_BaseDownloadingURL = string.Empty;
        public string BaseDownloadingURL
        {
            get
            {
                return m_BaseDownloadingURL;
            }
            set
            {
                // Normalises to a trailing slash, e.g. "cdn/bundles" becomes "cdn/bundles/".
                if (!value.EndsWith("/"))
                    value += "/";
                m_BaseDownloadingURL = value;
            }
        }

        /// <summary>
        /// The file name is the bundle name, or the name plus ".manifest", e.g. "hero" gives
        /// "hero.manifest".
        /// </summary>
        public static string GenerateAssetBundleFileName(GameConfigAssetBundle Config, bool IsManifest = false)
        {
            if(IsManifest)
            {
                return new StringBuilder().Append(Config.name).Append(".manifest").ToString();
            }
            else
            {
                return Config.name;
            }
            
        }

        public static string GenerateAssetBundleFullFileName(GameConfigAssetBundle config, bool IsManifest = false)
        {
            string szFileName = GenerateAssetBundleFileName(config, IsManifest);

            // StreamPath bundles resolve under the streaming path; every other type resolves under
            // the persistent-data folder.
            if (config.type == ASSET_BUNDLE_TYPE.StreamPath)
            {
                return Path.Combine(LOCAL_STREAM_PATH, szFileName);
            }
            else
            {
				return Path.Combine(LOCAL_FILE_PATH , szFileName);
            }
        }
        public static string GenerateAssetBundleStreamPath(string assetBundleName)
        {
            return Path.Combine(LOCAL_STREAM_PATH, assetBundleName);
        }

        /// <summary>
        /// Maps the runtime to the folder name used in bundle paths; other platforms use the enum
        /// name, e.g. LinuxPlayer gives "LinuxPlayer".
        /// </summary>
        static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.WindowsPlayer:
					return "Windows";
				case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return platform.ToString();
            }
        }

        /// <summary>
        /// DOWNLOAD_SERVER_PATH ends in '/', so Path.Combine appends the name without adding
        /// another separator.
        /// </summary>
        public static string GenerateAssetBundleDownloadUrl(string assetBundleName)
        {
            return Path.Combine(DOWNLOAD_SERVER_PATH, assetBundleName);
        }

        /// <summary>
        /// The main manifest bundle is named after the platform; with hash "h1" on iOS this gives
        /// FILE_SERVER_PATH + "iOS/h1/iOS".
        /// </summary>
        public static string GenerateAssetBundleManifestDownloadUrl()
        {
            return Path.Combine(DOWNLOAD_SERVER_PATH, PLATFORM_NAME);
        }

        void VersionSwitchCompleted()
        {
            Debug.Log("VersionSwitchCompleted");
            ManagerStatus = Status.Completed;
        }

        /// <summary>
        /// Must run before any loading, because the code below reads the static paths set here.
        /// Example: on Android with hash "h1", the download path becomes FILE_SERVER_PATH +
        /// "Android/h1/".
        /// </summary>
        public void PreprocessData(string hash)
        {

            hash_version = hash;

            _PLATFORM_NAME = GetPlatformForAssetBundles(Application.platform);
            _DOWNLOAD_SERVER_PATH = new StringBuilder().Append(FILE_SERVER_PATH).Append(PLATFORM_NAME).Append('/').Append(hash_version).Append('/').ToString();

            _LOCAL_FILE_PATH = Path.Combine(Application.persistentDataPath, FOLDER_ASSET_BUNDLE);


            // Only Android and iOS set a streaming path here. Elsewhere LOCAL_STREAM_PATH keeps
            // its earlier value, and the manifest and synchronous loads still read from it.
            if (Application.platform == RuntimePlatform.Android)
            {
                _LOCAL_STREAM_PATH = Path.Combine(Application.streamingAssetsPath ,GetPlatformForAssetBundles(Application.platform));
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _LOCAL_STREAM_PATH = Path.Combine(Application.streamingAssetsPath, GetPlatformForAssetBundles(Application.platform));
            }

            Debug.Log("_PLATFORM_NAME : " + _PLATFORM_NAME);
            Debug.Log("_DOWNLOAD_SERVER_PATH : " + _DOWNLOAD_SERVER_PATH);
            Debug.Log("_LOCAL_FILE_PATH : " + _LOCAL_FILE_PATH);
            Debug.Log("_LOCAL_STREAM_PATH : " + _LOCAL_STREAM_PATH);
            if (!Directory.Exists(LOCAL_FILE_PATH))
            {
                Directory.CreateDirectory(LOCAL_FILE_PATH);
            }

            VersionManager.Initialize();
            //加载主配置文件
            string szMainManifestFullPath = Path.Combine(LOCAL_STREAM_PATH, PLATFORM_NAME);

            // The main manifest is read synchronously from a file in the streaming folder named
            // after the platform.
            AssetBundle manifestBundle = AssetBundle.LoadFromFile(szMainManifestFullPath);
            if (manifestBundle != null)
            {
                AssetBundleManifestObject = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                // Unload(false) frees the manifest bundle but keeps the AssetBundleManifest object
                // already loaded from it.
                manifestBundle.Unload(false);
            }
            // Set even when no manifest was found, so Update starts driving operations while every
            // dependency lookup returns null.
            ManagerStatus = Status.Completed;
        }



        void Awake()
        {
            // Update ignores queued operations until the status becomes Completed.
            ManagerStatus = Status.Initialize;
            VersionManager = gameObject.AddComponent<NBAssetBundleVersionControl>();
        }

        void Start()
        {
        }
        IEnumerator Initialize()
        {
            yield return StartCoroutine(LoadMainManifest());
        }

        IEnumerator LoadMainManifest()
        {
            //检查最新版.
            string manifesturl = GenerateAssetBundleManifestDownloadUrl();
            Debug.Log("LoadMainManifest() Begin Load Manifest File : " + manifesturl);

            // Version 0 means a copy already cached under that version is reused instead of being
            // downloaded again.
            WWW www = WWW.LoadFromCacheOrDownload(manifesturl, 0);
            while (!www.isDone)
            {
                yield return new WaitForFixedUpdate();
            }
            // Completed is set before the result is checked, so a failed download still lets
            // Update start processing.
            ManagerStatus = Status.Completed;
            Debug.Log("LoadMainManifest() Begin Init Manifest File");
            // process
            if ( (www.error == null) && (www.assetBundle != null) )
            {
                AssetBundleManifestObject = www.assetBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
            }
        }

        void Update()
        {
            switch (ManagerStatus)
            {
                case Status.Initialize:
                    {
                        break;
                    }
                case Status.ProcessData:
                    {
                        break;
                    }
                case Status.Completed:
                    {
                        // Iterates a copy of the values. Removals here, or new operations added by
                        // finish delegates, would otherwise invalidate the dictionary enumerator.
                        NBAssetBundleLoadOperation[] operations = new NBAssetBundleLoadOperation[_AssetBundleLoadingOperations.Count];
                        _AssetBundleLoadingOperations.Values.CopyTo(operations, 0);
                        foreach (NBAssetBundleLoadOperation operation in operations)
                        {
                            if (!operation.Update())
                            {
                                // An operation returns false on the call it finishes, so it leaves
                                // the table then; a later LoadAssetBundleAsync finds the bundle
                                // loaded instead.
                                _AssetBundleLoadingOperations.Remove(operation.Config.name);
                            }
                        }
                        break;
                    }
            }

        }
        public enum Status
        {
            Initialize,
            ProcessData,
            Completed,
        }


		/// <summary>
		/// Returns null when the bundle is already in memory. When a load is in flight, it returns
		/// that existing operation so several callers share it and can each register a delegate.
		/// Otherwise it creates, starts and tracks a new local-file operation.
		/// </summary>
		public NBAssetBundleLoadOperation LoadAssetBundleAsync(string assetBundleName)
        {

			//Android上Assetbundle根本不解指令，运行就跑飞了，所以只能按unity的指示，先从本地文件读到内存里，再加载

			if (_LoadedAssetBundles.ContainsKey(assetBundleName))
			{
				return null;
			}
            NBAssetBundleLoadOperation loadingOperation = null;
            if (_AssetBundleLoadingOperations.TryGetValue(assetBundleName, out loadingOperation))
            {
                return loadingOperation;
            }

            //如果使用LoadLocalAssetBundle 要单独判断安卓上本地流情况，其实走这接口做判断没必要了
            loadingOperation = new NBAssetBundleLoadFromLocalFile(assetBundleName);
            loadingOperation.Load();
            _AssetBundleLoadingOperations.Add(assetBundleName, loadingOperation);

            return loadingOperation;
        }


        /// <summary>
        /// 同步加载
        /// </summary>
        public NBLoadedAssetBundle LoadAssetBundle(string assetBundleName)
        {
            Debug.Log("LoadAssetBundle:"+ assetBundleName);

			// Non-null only if the bundle and all its dependencies are loaded; in that case the
			// call just adds a reference.
			NBLoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle (assetBundleName);
			if (loadedAssetBundle != null) {
				loadedAssetBundle.m_ReferencedCount++;
				return loadedAssetBundle;
			}


            //Unity 不知道加载顺序依赖关系，先把自己依赖的包加载到内存，Unity自己会处理包加载之间的依赖关系 据说会做ref
            string[] szDependeces = null;
            // Each dependency goes through this same method first and takes one reference, which
            // UnloadAssetBundle later gives back.
            if (_Dependencies.TryGetValue(assetBundleName, out szDependeces))
            {
                foreach(string szDependence in szDependeces)
                {
                    Debug.Log("LoadDependence:" + szDependence);
					LoadAssetBundle(szDependence);
                }
            }
           
            //加载报自己
			string szFullPath = Path.Combine (LOCAL_STREAM_PATH, assetBundleName);

			Debug.Log("LoadFromLocalFile:" + assetBundleName + ":" + szFullPath);
			AssetBundle assetBundle = AssetBundle.LoadFromFile(szFullPath);
			if (assetBundle != null)
			{
				Debug.Log("Success!!"); 
			}
			else
			{
				return null;
			}

			loadedAssetBundle = AddLoadedAssetBundle(assetBundleName, assetBundle);
            //不能写在if内部
            loadedAssetBundle.m_ReferencedCount++;
			return loadedAssetBundle;
        }
        
        public void UnloadAssetBundle(string assetBundleName)
        {
            NBLoadedAssetBundle loadedAssetBundle = null;
            _LoadedAssetBundles.TryGetValue(assetBundleName, out loadedAssetBundle);
            if (loadedAssetBundle != null)
            {
                loadedAssetBundle.m_ReferencedCount--;
            }
            // The bundle and, once, its dependencies are released when its last reference goes.
            if (loadedAssetBundle == null || loadedAssetBundle.m_ReferencedCount > 0)
            {
                return;
            }
            // Unload(false) keeps objects already taken from the bundle alive, and the unload
            // event notifies any listeners.
            loadedAssetBundle.OnUnload();
            _LoadedAssetBundles.Remove(assetBundleName);
            string[] szDependencies = null;
            if (_Dependencies.TryGetValue(assetBundleName, out szDependencies))
            {
                // Each dependency loses the one reference this bundle's load took, and is unloaded
                // in turn if that was its last reference.
                foreach (var dependency in szDependencies)
                {
                    UnloadAssetBundle(dependency);
                }
            }
        }

        public void ClearUselessAssetBundle()
        {
            
        }

		/// <summary>
		/// Splits "bundle/asset", lower-casing the bundle part and ignoring extra segments.
		/// "Hero/Sword" gives bundle "hero" and asset "Sword"; a bare "Hero" gives bundle "hero"
		/// and asset "Hero".
		/// </summary>
		public T LoadAsset<T>(string szName) where T : UnityEngine.Object
		{
			string[] szNames = szName.Split('/');
			string szAssetBundleName = szNames[0].ToLower(); 
			string szAssetName = szNames.Length > 1 ? szNames[1] : szNames[0]; 
			return LoadAsset<T>(szAssetBundleName, szAssetName);
		}
		/// <summary>
		/// Takes a reference on the bundle on every call through LoadAssetBundle. Returns null if
		/// the bundle cannot be loaded or holds no asset of that name and type.
		/// </summary>
		public T LoadAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
        {

			Debug.Log("LoadAsset:" + typeof(T).Name + ":" + assetBundleName + ":" + assetName);
			
            NBLoadedAssetBundle loadedAssetBundle = LoadAssetBundle(assetBundleName);
            if (loadedAssetBundle == null) return null;

            return loadedAssetBundle.m_AssetBundle.LoadAsset<T>(assetName);
        }

		/// <summary>
		/// The returned operation starts loading its bundles inside its constructor.
		/// </summary>
		public NBLoadAssetFromAssetBundle LoadAssetAsync(string assetBundleName, string assetName)
        {
			return new NBLoadAssetFromAssetBundleOnDevice(assetBundleName, assetName);
        }

		/// <summary>
		/// Synchronous; the scene is matched by the path suffix "/&lt;name&gt;.unity". So "Level1"
		/// matches "Assets/Scenes/Level1.unity" but not "Assets/MyLevel1.unity". With several
		/// matches the last one wins, and nothing loads if none matches.
		/// </summary>
		public void LoadScene(string assetBundleName, string sceneName, LoadSceneMode mode)
		{
			string szScene = string.Empty;
			NBLoadedAssetBundle loadedAssetBundle = LoadAssetBundle(assetBundleName);
			if (loadedAssetBundle == null) return;

			//检查场景.
			sceneName += ".unity";

			string[] scenepaths = loadedAssetBundle.m_AssetBundle.GetAllScenePaths();

			if(scenepaths == null) return;

			foreach (string scenepath in scenepaths)
			{
				if (scenepath.EndsWith("/" + sceneName))
				{
					szScene = Path.GetFileNameWithoutExtension(scenepath);
				}
			}

			if (!String.IsNullOrEmpty(szScene))
			{
				
				UnityEngine.SceneManagement.SceneManager.LoadScene(szScene, mode);
			}
		}

		/// <summary>
		/// Only constructs the operation, which loads the bundle and its dependencies before
		/// starting the scene.
		/// </summary>
		public NBLoadSceneFromAssetBundle LoadSceneAsync(string assetBundleName, string sceneName,bool allowSceneActivation = true)
		{
			return new NBLoadSceneFromAssetBundleOnDevice(assetBundleName, sceneName,allowSceneActivation);
		}

        public static void DumpAssetBundleName(AssetBundle ab)
        {
            if (ab == null)
            {
                Debug.Log("DumpAssetBundleName(ab) Assetbundle Is NULL");
                return;
            }
            string[] sNames = ab.GetAllAssetNames();
            if (sNames != null)
            {
                Debug.Log("DumpAssetBundleName(ab) Count:" + sNames.Length);

                foreach (var sName in sNames)
                {
                    Debug.Log(sName);
                }
            }
            else
            {
                Debug.Log("DumpAssetBundleName(ab) Don't have Names");
            }
        }
    }
}
