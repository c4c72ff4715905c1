/*
 * Keeps a local binary manifest of asset bundles (a hash string, an Int32 count, then one record
 * per bundle) and brings it in line with the target version the server offers. Initialize must run
 * first, since it sets the manifest path and loads the stored Hash and entries. Merge fetches the
 * target list (a failed fetch changes nothing) and deletes bundles that are no longer listed. It
 * queues new or changed Asset-type bundles for MergeNetwork, which runs up to three downloads at
 * once, and the rest for MergeStreamingPath, which copies them one by one and records each through
 * UpdateVersion. Hash is set to the target only once both queues are empty and every listed bundle
 * is recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
namespace renrivel
{

    /// <summary>
    /// 基线文件格式如下：
    /// string Hash;
    /// int Counter;
    /// </summary>
    public class NBAssetBundleVersionControl : MonoBehaviour
    {
        #region 资源管理
        /// <summary>
        /// Caps how many download operations MergeNetwork keeps running at once; the rest wait in
        /// _AssetWaitingDownloadConfig.
        /// </summary>
        const int MAX_THEAD_OF_DOWN_LOAD = 3;
        /// <summary>
        /// Local state keyed by bundle name, loaded from the manifest and saved by WriteData.
        /// Entries are removed only when the target list drops them, and are added or changed only
        /// through UpdateVersion.
        /// </summary>
        Dictionary<string, GameConfigAssetBundle> _ConfigDic = new Dictionary<string, GameConfigAssetBundle>();
        /// <summary>
        /// 获取AssetBundle对应的配置信息
        /// </summary>
        /// <param name="assetName"></param>
        /// <returns></returns>
        public GameConfigAssetBundle GetAssetBundleConfig(string assetName)
        {
            // Returns null for a name not in the local manifest, because TryGetValue leaves config
            // at its default.
            GameConfigAssetBundle config = null;
            _ConfigDic.TryGetValue(assetName, out config);
            return config;
        }

        /// <summary>
        /// The server's target list keyed by name, rebuilt each time a new target hash is fetched;
        /// Add throws if that list names the same bundle twice.
        /// </summary>
        Dictionary<string, GameConfigAssetBundle> _TargetConfigDic = new Dictionary<string, GameConfigAssetBundle>();

        /// <summary>
        /// 等待从本地StreamPath目录更新的AssetBundle队列
        /// </summary>
        LinkedList<GameConfigAssetBundle> configsNeedToUpdatedFromStreamPath = new LinkedList<GameConfigAssetBundle>();
        /// <summary>
        /// 等待下载的AssetBundle队列
        /// </summary>
        LinkedList<GameConfigAssetBundle> _AssetWaitingDownloadConfig = new LinkedList<GameConfigAssetBundle>();
        /// <summary>
        ///  正在下载的AssetBundle队列
        /// </summary>
        LinkedList<NBAssetBundleDownLoadOperation> _AssetDownloadingOperationsQueue = new LinkedList<NBAssetBundleDownLoadOperation>();
        #endregion
        #region 接口
        /// <summary>
        /// Empty until Initialize sets it, so WriteData and ParseDataFromLocalFile rely on
        /// Initialize having run.
        /// </summary>
        string FileName = string.Empty;
        #region 属性
        public string Hash { get; protected set; }
        /// <summary>
        /// Set by Merge before any work starts; Hash only takes this value once every queue is
        /// empty, so the two differ while a merge is partly done.
        /// </summary>
        public string TargetHash { get; protected set; }
        /// <summary>
        /// 合并是否成功（是否签合了通信以及本地目录下所有的AssetBundle）
        /// </summary>
        public bool IsMergeCompleted { get { return IsMergeNetworkCompleted && IsMergeStreamingPathCompleted && IsTargetRecorded; } }
        /// <summary>
        /// Every bundle of the target list is recorded locally with the target's hash; a failed
        /// download or copy is not recorded.
        /// </summary>
        bool IsTargetRecorded
        {
            get
            {
                foreach (var target in _TargetConfigDic.Values)
                {
                    GameConfigAssetBundle config = GetAssetBundleConfig(target.name);
                    if (config == null || !object.Equals(config.hash, target.hash))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// 是否完成通信下载的AssetBundle的合并
        /// </summary>
        public bool IsMergeNetworkCompleted { get { return _AssetWaitingDownloadConfig.Count == 0 && _AssetDownloadingOperationsQueue.Count == 0; } }
        /// <summary>
        /// 是否完成本地目录的合并
        /// </summary>
        public bool IsMergeStreamingPathCompleted { get { return configsNeedToUpdatedFromStreamPath.Count == 0; } }
        #endregion
        /// <summary>
        /// Must run before Merge, because Merge calls Hash.Equals and Hash is only set by
        /// ParseDataFromLocalFile.
        /// </summary>
        public void Initialize()
        {
            FileName = Path.Combine(NBAssetBundleManager.LOCAL_FILE_PATH, "assetbundleversion.abv");
            Debug.Log("LocalVersionFile : " + FileName);
            ParseDataFromLocalFile();
            DumpHash();
        }

        /// <summary>
        /// 获取最新版本号
        /// 下载AsssetBundle到本地目录
        /// 更新自身的Context信息
        /// 如果SC也提供了新的AssetBundle需要和SC提供的进行覆盖
        /// </summary>
        public IEnumerator Merge(string NewVersionHash, bool IsDelayDownloadStep, Action callback)
        {
            // A matching hash means nothing is fetched or copied; completion is still signalled
            // through SendMessage and the callback.
            if (Hash.Equals(NewVersionHash)) //Legacy Hash & NewVersion Hash is same
            {
                TargetHash = NewVersionHash;
                SendMessage("VersionSwitchCompleted"); if (callback != null) callback();
                yield break;
            }
            else
            {
                // If this target was already fetched by an earlier call, its queues are kept, so a
                // merge that stopped with IsDelayDownloadStep set can continue without fetching
                // the list again.
                if (!NewVersionHash.Equals(TargetHash))
                {
                    TargetHash = NewVersionHash;
                    NBAssetBundleManager.GetSingleton().ManagerStatus = NBAssetBundleManager.Status.ProcessData;
                    yield return StartCoroutine(DownloadAndReadTargetVersionFile());
                }
                // Copies from the streaming path always finish before any network download starts.
                if (!IsMergeStreamingPathCompleted)
                {
                    yield return StartCoroutine(MergeStreamingPath());
                }
                // With IsDelayDownloadStep true the downloads are skipped. If any bundle is still
                // queued for download, the check below keeps the old Hash but still fires the
                // callback.
                if (IsDelayDownloadStep == false)
                {
                    yield return StartCoroutine(MergeNetwork());
                    CheckIfMergeCompletedAndWriteLocalVersion(callback);
                }
                else
                {
                    CheckIfMergeCompletedAndWriteLocalVersion(callback);
                }
            }
        }
        /// <summary>
        /// 下载对应的TargetVersion，并解析出对应的Context信息
        /// </summary>
        /// <returns></returns>
        IEnumerator DownloadAndReadTargetVersionFile()
        {
            // All queues are cleared because the target list is about to be replaced, and work
            // queued for an earlier target no longer applies.
            _TargetConfigDic.Clear();
            _AssetWaitingDownloadConfig.Clear();
            _AssetDownloadingOperationsQueue.Clear();
            configsNeedToUpdatedFromStreamPath.Clear();

            string url = Path.Combine(NBAssetBundleManager.DOWNLOAD_SERVER_PATH, TargetHash + ".txt");
            Debug.Log("DownloadAndReadTargetVersionFile : " + url);
            WWW request = new WWW(url);
            // The request is polled once per fixed update until it finishes.
            while (!request.isDone)
            {
                yield return new WaitForFixedUpdate();
            }
            // A failed or empty download leaves the local bundles and Hash as they are; TargetHash
            // goes back to Hash, so a later Merge fetches the list again.
            if (!string.IsNullOrEmpty(request.error) || request.bytes.Length == 0)
            {
                Debug.Log("DownloadAndReadTargetVersionFile Fail : " + url + " " + request.error);
                TargetHash = Hash;
                yield break;
            }
            MemoryStream ms = new MemoryStream(request.bytes);
            StreamReader sr = new StreamReader(ms, System.Text.Encoding.UTF8);
            string line = null;
            // Each text line is one bundle record, parsed by the GameConfigAssetBundle
            // constructor.
            while ((line = sr.ReadLine()) != null)
            {
                GameConfigAssetBundle config = new GameConfigAssetBundle(line);
                Debug.Log("Add New Config " + config);
                _TargetConfigDic.Add(config.name, config);
            }
            // Keys are copied into an array first, because removing entries from _ConfigDic while
            // enumerating its Keys would throw.
            var keys = new string[_ConfigDic.Count];
            _ConfigDic.Keys.CopyTo(keys, 0);
            foreach (var key in keys)
            {
                if (_TargetConfigDic.ContainsKey(key) == false)
                {
                    Debug.Log("Delete AssetBundle Which Already been removed : " + key);
                    // A bundle missing from the target list loses both its file on disk and its
                    // manifest entry.
                    FileInfo fileInfo = new FileInfo(_ConfigDic[key].PathInLocalDisk);
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                    _ConfigDic.Remove(key);
                }
            }
            Debug.Log("Write Data");
            // Saving here keeps removed bundles out of the manifest even if the merge stops later.
            // Hash still holds the old value at this point.
            WriteData();
            foreach (var itor in _TargetConfigDic)
            {
                GameConfigAssetBundle config = itor.Value;
                GameConfigAssetBundle currentConfig = null;
                if (_ConfigDic.TryGetValue(itor.Value.name, out currentConfig))
                {
                    // Example: if local "a" has hash X and target "a" has hash Y, "a" is queued;
                    // if both have X, it is skipped.
                    if (object.Equals(config.hash, currentConfig.hash) == false)
                    {
                        Debug.Log("Find Out Hash Code Updated : " + config.name + " FROM : " + currentConfig.hash + " TO : " + config.hash);
                        // For a changed bundle the queue is chosen by the type stored locally,
                        // while a new bundle below uses the target's type.
                        if (currentConfig.type == ASSET_BUNDLE_TYPE.Asset)
                        {
                            Debug.Log("Push AssetBundle : " + config.name + " Into Download Queue");
                            _AssetWaitingDownloadConfig.AddLast(config);
                        }
                        else
                        {
                            Debug.Log("Push AssetBundle : " + config.name + " Into StreamPath Process Queue");
                            configsNeedToUpdatedFromStreamPath.AddLast(config);
                        }
                    }
                }
                else
                {
                    Debug.Log("Find New AssetBundle Be Added!" + config.name);
                    if (config.type == ASSET_BUNDLE_TYPE.Asset)
                    {
                        Debug.Log("Push AssetBundle : " + config.name + " Into Download Queue");
                        _AssetWaitingDownloadConfig.AddLast(config);
                    }
                    else
                    {
                        Debug.Log("Push AssetBundle : " + config.name + " Into StreamPath Process Queue");
                        configsNeedToUpdatedFromStreamPath.AddLast(config);
                    }
                }
            }
        }
        /// <summary>
        /// 对于网络下载的AssetBundle资源，进行合并
        /// </summary>
        /// <returns></returns>
        public IEnumerator MergeNetwork()
        {
            while (!IsMergeNetworkCompleted)
            {
                //如果网络访问还有余力，则开始下载新的AssetBundle
                while (_AssetWaitingDownloadConfig.Count > 0 && _AssetDownloadingOperationsQueue.Count < MAX_THEAD_OF_DOWN_LOAD)
                {
                    var config = _AssetWaitingDownloadConfig.First.Value;
                    var operation = new NBAssetBundleDownLoadOperation(config);
                    operation.Load();
                    _AssetDownloadingOperationsQueue.AddLast(operation);
                    _AssetWaitingDownloadConfig.RemoveFirst();
                }
                #region 更新下载相关状态
                //如果正在下载的AssetBundle队列不等于0
                while (_AssetDownloadingOperationsQueue.Count > 0)
                {
                    var iter = _AssetDownloadingOperationsQueue.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        // Operations are updated in order; the first whose Update returns false is
                        // removed and the pass ends. At most one operation therefore leaves the
                        // queue per fixed update.
                        bool goNext = iter.Current.Update();
                        if (goNext == false)
                        {
                            _AssetDownloadingOperationsQueue.Remove(iter.Current);
                            // The break is needed because removing from a LinkedList while its
                            // enumerator is active makes the next MoveNext throw.
                            break;
                        }
                    }
                    yield return new WaitForFixedUpdate();
                }
                #endregion
            }
        }
        /// <summary>
        /// 对于本地StreamPath目录下的资源，进行合并，包括：已下载的和未下载的
        /// </summary>
        /// <returns></returns>
        public IEnumerator MergeStreamingPath()
        {
            while (configsNeedToUpdatedFromStreamPath.Count > 0)
            {
                GameConfigAssetBundle bundle = configsNeedToUpdatedFromStreamPath.First.Value;
                // The source is the bundle name under LOCAL_STREAM_PATH; the destination is the
                // bundle's PathInLocalDisk.
                string path = Path.Combine(NBAssetBundleManager.LOCAL_STREAM_PATH, bundle.name);
                WWW www = new WWW(path);
                while (!www.isDone)
                {
                    yield return new WaitForFixedUpdate();
                }
                Debug.Log("Bytes Count:" + www.bytes.Length);
                Debug.Log("Error:" + (string.IsNullOrEmpty(www.error) ? "null" : www.error));
                // A failed read keeps the bundle queued, so Hash stays old and a later Merge retries it.
                if (!string.IsNullOrEmpty(www.error))
                {
                    yield break;
                }

                FileStream fileStream = NBAssetBundleManager.OpenFileToWrite(bundle.PathInLocalDisk);
                BinaryWriter bw = new BinaryWriter(fileStream);
                // The fetched bytes are written unchanged as the local bundle file.
                bw.Write(www.bytes);
                bw.Flush(); fileStream.Flush();
                bw.Close(); fileStream.Close();
                Debug.Log("Write Stream Path Assets: " + bundle.ToString());
                //继续处理下一个
                configsNeedToUpdatedFromStreamPath.RemoveFirst();
                // Records the new hash and rewrites the manifest after every bundle, so copies
                // already done stay recorded if the loop stops.
                UpdateVersion(bundle);
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// 如果Merge完成，则将Target Version更新到本地
        /// </summary>
        public void CheckIfMergeCompletedAndWriteLocalVersion(Action callback)
        {
            // If anything is still queued, the manifest keeps the old hash, and a later Merge with
            // the same target takes the merge path again.
            if (IsMergeCompleted)
            {
                Hash = TargetHash;
                WriteData();
            }
            CheckAssetBundlePath();
            // VersionSwitchCompleted and the callback fire whether or not the merge finished.
            SendMessage("VersionSwitchCompleted");  if (callback != null) callback();
        }

        /// <summary>
        /// Only logs whether each manifest entry's file exists on disk; it changes nothing.
        /// </summary>
        public void CheckAssetBundlePath()
        {
            Debug.Log("CheckAssetBundlePath()");
            var iter = _ConfigDic.GetEnumerator();
            while (iter.MoveNext())
            {
                var path = iter.Current.Value.PathInLocalDisk;
                var exists = File.Exists(path);
                Debug.Log((exists ? " Completed " : " Null ") + iter.Current.Key + ":" + iter.Current.Value.PathInLocalDisk);
            }
        }
        #endregion
        #region 本地内存的读写
        /// <summary>
        /// 获取本地版本信息
        /// </summary>
        void ParseDataFromLocalFile()
        {
            if (File.Exists(FileName))
            {
                FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fileStream);
                try
                {
                    // The read order matches WriteData: a length-prefixed string, an Int32 count, then
                    // that many records read by GameConfigAssetBundle(BinaryReader).
                    Hash = br.ReadString();
                    int assetBundleAmount = br.ReadInt32();
                    for (int i = 0; i < assetBundleAmount; ++i)
                    {
                        GameConfigAssetBundle config = new GameConfigAssetBundle(br);
                        _ConfigDic.Add(config.name, config);
                    }
                }
                finally
                {
                    br.Close();
                    fileStream.Close();
                }
            }
            else
            {
                // With no manifest the hash becomes the literal "NULL", so any other server hash
                // sends the first Merge down the full path.
                Hash = "NULL";
            }
        }

        /// <summary>
        /// 在控制台显示信息
        /// </summary>
        public void DumpHash()
        {
            Debug.Log("------DumpHash------");
            var iter = _ConfigDic.GetEnumerator();
            while (iter.MoveNext())
            {
                Debug.Log("Name:" + iter.Current.Key + " Hash:" + iter.Current.Value.hash);
            }
        }
        /// <summary>
        /// Rewrites the whole manifest from Hash and _ConfigDic; the count written must equal the
        /// number of records that follow, or ParseDataFromLocalFile misreads the file.
        /// </summary>
        void WriteData()
        {
            FileStream fileStream = NBAssetBundleManager.OpenFileToWrite(FileName);
            BinaryWriter bw = new BinaryWriter(fileStream);
            bw.Write(Hash);
            bw.Write(this._ConfigDic.Count);
            DumpHash();
            var iter = _ConfigDic.GetEnumerator();
            while (iter.MoveNext())
            {
                iter.Current.Value.WriteTo(bw);
            }
            bw.Flush();
            fileStream.Flush();
            bw.Close();
            fileStream.Close();
            Debug.Log("Write Data Completed! " + FileName);
        }

        /// <summary>
        /// 如果本地文件中不存在，则增加该Assets资源的配置信息；如果已经存在，则覆盖该Assets资源的配置信息
        /// </summary>
        public void UpdateVersion(GameConfigAssetBundle config)
        {
            GameConfigAssetBundle gcab = null;
            // An existing entry is updated in place with CopyFrom, so the same object stays in
            // _ConfigDic; an unknown name is added.
            if (_ConfigDic.TryGetValue(config.name, out gcab))
            {
                gcab.CopyFrom(config);
            }
            else
            {
                _ConfigDic.Add(config.name, config);
            }
            WriteData();
        }
        #endregion
    }
}
