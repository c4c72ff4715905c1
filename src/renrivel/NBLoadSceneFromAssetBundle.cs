/*
 * Loads a scene from an asset bundle asynchronously. The device operation asks the manager to load
 * the scene's bundle and its dependencies and counts each completion. After the last completion,
 * it looks the scene up in the bundle and starts SceneManager.LoadSceneAsync in Single mode. The
 * operation counts as done once the scene request reaches 0.9 progress, and Update fires the
 * finish delegates at that point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace renrivel
{
public abstract class NBLoadSceneFromAssetBundle : NBAssetBundleLoadOperation
{ 

	protected abstract void Initialize();

	public NBLoadSceneFromAssetBundle(string assetBundleName, string sceneName, bool allowSceneActivation)
	{
		Config = NBAssetBundleManager.GetSingleton().VersionManager.GetAssetBundleConfig(assetBundleName);
		if(Config == null)
		{
			Config = new GameConfigAssetBundle(assetBundleName + ",,true");
		}
		SceneName = sceneName;
		// The mode is fixed to Single here; only a subclass can change it.
		Mode = LoadSceneMode.Single;
		this.allowSceneActivation = allowSceneActivation;
	}
	public string SceneName { get; protected set; }
	public LoadSceneMode Mode { get; protected set; }
	public bool allowSceneActivation { get; set; }
	public AsyncOperation Request { get; protected set; }
	protected bool done = false;
	public override bool Update()
	{
		// Unity holds progress at 0.9 while allowSceneActivation is false, so 0.9 rather than 1
		// marks the load as done even when activation is deferred.
		if (!done && Request != null && Request.progress >= 0.9f)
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
		return true;
	}
	public override bool IsDone()
	{
		return done;
	}
	
	public override void Load()
	{

	}
}
public class NBLoadSceneFromAssetBundleOnDevice : NBLoadSceneFromAssetBundle
{
	public NBLoadSceneFromAssetBundleOnDevice(string assetBundleName, string sceneName, bool allowSceneActivation)  : base(assetBundleName, sceneName, allowSceneActivation)
	{
		Initialize();
		TryToLoadAssetBundle();
	}

	protected override void Initialize()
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

	protected string[] AssetBundleNamesNeedToLoad;

	public void TryToLoadAssetBundle()
	{
		foreach (string szBundleName in AssetBundleNamesNeedToLoad)
		{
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

	/// <summary>
	/// Counts finished bundles, including those already in memory that TryToLoadAssetBundle
	/// completes immediately.
	/// </summary>
	private int LoadedCount = 0;
	protected void OnAssetBundleLoadingCompleted(NBAssetBundleLoadOperation operation)
	{
		LoadedCount++;
		// Example: a bundle with two dependencies needs three calls, and only the third gets past
		// this check.
		if (LoadedCount < AssetBundleNamesNeedToLoad.Length)
		{
			//等待依赖包加载完毕
			return;
		}

		NBLoadedAssetBundle loadedAssetBundle = NBAssetBundleManager.GetSingleton().GetLoadedAssetBundle(Config.name);
		if (loadedAssetBundle != null)
		{
			string[] scenepaths = loadedAssetBundle.m_AssetBundle.GetAllScenePaths();
			if(scenepaths == null) return;

			string sceneName = string.Empty;
			foreach (string scenepath in scenepaths)
			{
				// Matches "/<SceneName>.unity" at the end of the path; the last match wins.
				if (scenepath.EndsWith("/" + SceneName + ".unity"))
				{
					sceneName = Path.GetFileNameWithoutExtension(scenepath);
				}
			}
			Request = SceneManager.LoadSceneAsync(sceneName, Mode);
			// With false, the scene loads but stays inactive until a caller sets
			// allowSceneActivation on Request.
			Request.allowSceneActivation = allowSceneActivation;
		}
	}

	public override bool IsDone()
	{
		return Request != null && Request.progress >= 0.9f;
	}
	
	public override void Load()
	{

	}
}
}
