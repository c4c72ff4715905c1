/*
 * Asynchronous asset-bundle load operations that a coroutine can yield on, because MoveNext stays
 * true until IsDone. One subclass downloads a bundle and writes it to its local path. The other
 * reads a local file into memory and registers the bundle with the manager singleton. Each Update
 * call advances one step. On the first call that sees the work finished, the operation marks
 * itself done, runs the registered finish delegates in the order they were added, and returns
 * false so the manager can drop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace renrivel
{
	public abstract class NBAssetBundleLoadOperation : IEnumerator
	{
		public GameConfigAssetBundle Config
		{
			get;
			protected set;
		}
		/// <summary>
		/// Created on the first registration and left null when nobody registers, so every Update
		/// checks for null before invoking the delegates.
		/// </summary>
		protected LinkedList<LoadingOperationFinish> _FinishDelegates;

        public abstract bool Update();
		public abstract bool IsDone();
		public abstract void Load();
		#region Member of IEnumerator
		/// <summary>
		/// Current is always null, so a Unity coroutine yielding this object just resumes on the
		/// next frame and asks MoveNext again.
		/// </summary>
		public object Current
		{
			get
			{
				return null;
			}

		}
		/// <summary>
		/// Only reports state and never calls Update, so the work has to be advanced elsewhere; for
		/// tracked operations that is the manager's Update.
		/// </summary>
		public bool MoveNext()
		{
			return !IsDone();
		}
		public void Reset()
		{
		}

		#endregion
		public void RegisterFinishDelegate(LoadingOperationFinish del)
		{
			if (_FinishDelegates == null)
			{
				_FinishDelegates = new LinkedList<LoadingOperationFinish>();
			}
			_FinishDelegates.AddLast(del);
		}
	}
	public class NBAssetBundleDownLoadOperation : NBAssetBundleLoadOperation
	{
		public NBAssetBundleDownLoadOperation(GameConfigAssetBundle config)
		{
			Config = config;
		}
		public WWW Request
		{
			get;
			protected set;
		}
		/// <summary>
		/// True both when no request exists and when the WWW has finished, so Update ends the
		/// operation even if Load was never called.
		/// </summary>
		protected bool downloadIsDone
		{
			get { return (Request == null) || Request.isDone; }
		}
		/// <summary>
		/// Starts at most one download; repeated calls while a request exists do nothing. The URL
		/// is the download server path joined with the bundle name.
		/// </summary>
		public override void Load()
		{
			if (Request == null)
			{
				string uri = NBAssetBundleManager.GenerateAssetBundleDownloadUrl(Config.name);
				Debug.Log("Download AssetBundle:" + Config.name + " Begin!" + uri);
				Request = new WWW(uri);
			}
		}
		private bool done = false;
		public override bool Update()
		{
			// The done flag makes the file write and the delegates run once; every later call
			// skips this block and returns false.
			if (!done && downloadIsDone)
			{
				done = true;
				FinishDownload();
				if (_FinishDelegates != null)
				{
					foreach (LoadingOperationFinish del in _FinishDelegates)
					{
						del(this);
					}
				}
			}
			return !done;
		}
		/// <summary>
		/// Writes the downloaded bytes to the config's local path. The version manager records the
		/// new version only if the write completed and the file exists. The finally block disposes
		/// and clears the request in every case.
		/// </summary>
		protected void FinishDownload()
		{
			string szSavePath = Config.PathInLocalDisk;
			Debug.Log("FinishDownload : Write Local File : " + szSavePath);
			bool written = false;
			System.IO.FileStream fileStream = null;
			try
			{
				// A failed download writes nothing, so the local file and its version stay as they were.
				if (!string.IsNullOrEmpty(Request.error))
				{
					Debug.Log("Download AssetBundle:" + Config.name + " Fail! " + Request.error);
					return;
				}
				// An existing file is truncated first, so a successful write fully replaces the
				// old bundle.
				fileStream = NBAssetBundleManager.OpenFileToWrite(szSavePath);
				System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fileStream);
				bw.Write(Request.bytes);
				bw.Flush();
				fileStream.Flush();
				bw.Close();
				fileStream.Close();
				written = true;

			}
			catch (System.Exception e)
			{
				Debug.Log(e.ToString());
			}
			finally
			{
				if (fileStream != null) fileStream.Close();
				if (Request != null) Request.Dispose();
				Request = null;
			}
			if (written && System.IO.File.Exists(szSavePath))
			{
				NBAssetBundleManager.GetSingleton().VersionManager.UpdateVersion(Config);
				Debug.Log("Write local file success:" + szSavePath);
			}
			else
			{
				Debug.Log("Write local file fail:" + szSavePath);
			}

		}
		public override bool IsDone()
		{
			return done;
		}
	}
	public abstract class NBAssetBundleLoadIntoMem : NBAssetBundleLoadOperation
	{ 
		//AssetBundle Operation
		protected bool done;
		/// <summary>
		/// Looks the config up by name; an unknown name falls back to a config built from the text
		/// name + ",,true".
		/// </summary>
		public NBAssetBundleLoadIntoMem(string assetBundleName)
		{
			Config = NBAssetBundleManager.GetSingleton().VersionManager.GetAssetBundleConfig(assetBundleName);
			if(Config == null)
			{
				Config = new GameConfigAssetBundle(assetBundleName + ",,true");
			}
		}

		public NBAssetBundleLoadIntoMem(GameConfigAssetBundle config)
		{
			Config = config;
		}
	}

	public class NBAssetBundleLoadFromLocalFile : NBAssetBundleLoadIntoMem
	{
		public NBAssetBundleLoadFromLocalFile(string assetBundleName) : base(assetBundleName)
		{
		}
		public NBAssetBundleLoadFromLocalFile(GameConfigAssetBundle config) : base(config)
		{
		}

		public AssetBundleCreateRequest Request
		{
			get;
			protected set;
		}
		public override void Load()
		{
			// Only starts a load while not done; the file path comes from the config's
			// PathInLocalDisk.
			if (!done)
			{
				string szPath = Config.PathInLocalDisk;

				Request = AssetBundle.LoadFromFileAsync(szPath);
				Debug.Log("NBAssetBundleLoadFromLocalFile : " + szPath);

			}
		}
		public override bool Update()
		{
			if (!done)
			{
				Debug.Log("NBAssetBundleLoadFromLocalFile :" + Config.name + " %" + Request.progress);
				if (Request != null && Request.isDone)
				{
					// A null bundle still ends the operation and fires the delegates, just without
					// registering anything with the manager.
					if (Request.assetBundle != null)
					{
						// Registered before the delegates run, so listeners that query
						// GetLoadedAssetBundle already see this bundle.
						NBAssetBundleManager.GetSingleton().AddLoadedAssetBundle(Config.name, Request.assetBundle);
					}
					Request = null;
					done = true;
					Debug.Log("NBAssetBundleLoadFromLocalFile :" + Config.name + " Loaded" );
					if (_FinishDelegates != null)
					{
						foreach (LoadingOperationFinish del in _FinishDelegates)
						{
							del(this);
						}
					}
					// False only on the finishing call; the manager removes the operation then and
					// does not call it again.
					return false;
				}
			}
			return true;
		}

		public override bool IsDone()
		{
			return done;
		}
	}
}
