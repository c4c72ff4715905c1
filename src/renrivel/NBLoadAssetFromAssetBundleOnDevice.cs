/*
 * Loads one asset asynchronously. The operation first asks the manager to load its bundle and
 * every dependency of it. It starts an asset request once GetLoadedAssetBundle reports the whole
 * set in memory. The constructor starts everything, so Load does nothing. IsDone and GetAsset read
 * the asset request directly, while the finish delegates run only from Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace renrivel
{
	public abstract class NBLoadAssetFromAssetBundle : NBAssetBundleLoadOperation
	{
		public NBLoadAssetFromAssetBundle(string assetBundleName, string assetName)
		{
			// An unknown name falls back to a config built from the name followed by ",,true".
			Config = NBAssetBundleManager.GetSingleton().VersionManager.GetAssetBundleConfig(assetBundleName);
			if (Config == null)
			{
				Config = new GameConfigAssetBundle(assetBundleName + ",,true");
			}
			AssetName = assetName;
		}
		public NBLoadAssetFromAssetBundle(GameConfigAssetBundle config, string assetName)
		{
			Config = config;
			AssetName = assetName;
		}
		public string AssetName{get;protected set;}
        public abstract T GetAsset<T>() where T : Object;
		/// <summary>
		/// Index 0 holds the asset's own bundle and the remaining slots hold its dependencies.
		/// </summary>
		protected string[] AssetBundleNamesNeedToLoad;
	}

	public class NBLoadAssetFromAssetBundleOnDevice : NBLoadAssetFromAssetBundle
	{
		public NBLoadAssetFromAssetBundleOnDevice(string assetBundleName, string assetName) : base(assetBundleName, assetName)
		{
			Initialize();
			TryToLoadAssetBundle();
		}
		public NBLoadAssetFromAssetBundleOnDevice(GameConfigAssetBundle config, string assetName) : base(config,assetName)
		{
			Initialize();
			TryToLoadAssetBundle();
		}
		void Initialize()
		{
			string[] szDependce = NBAssetBundleManager.GetSingleton().GetDependencies(Config.name);
			if (szDependce != null)
			{
				AssetBundleNamesNeedToLoad = new string[1 + szDependce.Length];
				szDependce.CopyTo(AssetBundleNamesNeedToLoad, 1);
			}
			else
			{
				AssetBundleNamesNeedToLoad = new string[1];
			}
			AssetBundleNamesNeedToLoad[0] = Config.name;
		}
		public void TryToLoadAssetBundle()
		{
			foreach (string szBundleName in AssetBundleNamesNeedToLoad)
			{
				// A null result means the bundle is already in memory, so the completion handler
				// runs at once instead of waiting for a delegate.
				NBAssetBundleLoadOperation operation = NBAssetBundleManager.GetSingleton().LoadAssetBundleAsync(szBundleName);
				if (operation != null)
				{
					operation.RegisterFinishDelegate(OnAssetBundleLoadingCompleted);
				}
				else
				{
					OnAssetBundleLoadingCompleted(null);
				}
			}

		}

		protected bool done;
        private AssetBundleRequest Request;
		public override bool Update()
		{
			// Returns true until an asset request exists and has finished; the delegates fire once
			// on that call.
			if (!done && Request != null)
			{
				Debug.Log("NBLoadAssetFromAssetBundleOnDevice : " + Config.name + ":" + AssetName +" - "+Request.progress);
				if (Request.isDone)
				{
					done = true;
					if (_FinishDelegates != null)
					{
						foreach (LoadingOperationFinish del in _FinishDelegates)
						{
							del(this);
						}
					}
					return false;
				}
			}
			return true;
		}
		
		protected void LoadAssetAsync()
		{
			Debug.Log("LoadAssetAsync() " + Config.name + " " + AssetName);
			// The guard makes sure several completion callbacks start only one asset request.
			if (Request == null)
			{
				NBLoadedAssetBundle loadedAssetBundle = NBAssetBundleManager.GetSingleton().GetLoadedAssetBundle(Config.name);
				Request = loadedAssetBundle.m_AssetBundle.LoadAssetAsync(AssetName);
			}
		}

		protected virtual void OnAssetBundleLoadingCompleted(NBAssetBundleLoadOperation operation)
		{
            // Runs once per finished bundle. It starts the request only when the own bundle and
            // all dependencies are loaded, so whichever bundle finishes last triggers it.
            NBLoadedAssetBundle loadedAssetBundle = NBAssetBundleManager.GetSingleton().GetLoadedAssetBundle(Config.name);
			if (loadedAssetBundle != null)
			{
				LoadAssetAsync();
			}
		}
		public override bool IsDone()
		{
			return Request != null && Request.isDone;
		}
		public override T GetAsset<T>()
		{
			// Null until the request finishes, and also when the loaded asset is not a T.
			return IsDone() ? Request.asset as T : null;
		}
		public override void Load()
		{
			
		}
	}
}
