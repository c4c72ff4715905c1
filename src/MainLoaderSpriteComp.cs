/*
 * Loads a model asset bundle for a sprite, puts the loaded GameObject under the sprite's
 * SpriteGORoot, and dispatches EVENT_LOAD_CONTENT_OK on success. Callers queue load-over callbacks
 * with OnRegisterLoadOverCallBack. Once a load has completed, a registration or a repeat Load of
 * the same path schedules them through Tick.AddDelayCallback. The delayed handler runs them only
 * while IsActive and then discards them, and ClearAll drops the queue and the current path, so the
 * next Load always fetches again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Eldara;
public class MainLoaderSpriteComp : SpriteComp
{
    public const string EVENT_LOAD_CONTENT_OK = "EVENT_LOAD_CONTENT_OK";
    public const string EVENT_LOAD_CHANGE_FROM_OK = "EVENT_LOAD_CHANGE_FROM_OK";
    
    private bool isChange = false;
    //Sprite对象属性
	
	public string nowSprPathName;
    public string curr_show_model_path;
	
    /// <summary>
    /// Parallel lists: parameter[i] is passed to resLoadOverAction[i], and both are added and
    /// nulled together.
    /// </summary>
    private List<Action<object>> resLoadOverAction;
    private List<object> parameter;
	
	private bool isResLoadOver = false;
    private SpriteGORoot _goRoot;

    public MainLoaderSpriteComp()
    {
    }

    private bool IsActive { get; set; }

    public override void OnAdded()
    {
    }

    public override void OnRemoved()
    {
        ClearAll();

    }

	/// <summary>
	/// Load the specified model.
	/// </summary>
	/// <param name="modelPath">Model path.</param>
	/// <param name="isActive">If set to <c>true</c> the load-over callbacks are invoked.</param>
    public void Load(string modelPath, bool isActive = true)
    {
        IsActive = isActive;
     
		isResLoadOver = false;
        // Loading the path already shown skips the fetch and only schedules the pending callbacks.
        if (string.Equals(curr_show_model_path, modelPath))
        {
            isResLoadOver = true;
            OnResLoadOverCallBack();
            return;
        }

        // goRoot must resolve here, which needs a SpriteGORootComp on the same sprite.
        if (goRoot.bodyContainerTrm != null)
        {
            if (goRoot.hudTrm != null && 
                goRoot.hudTrm.parent != goRoot.bodyContainerTrm)
            {
                goRoot.hudTrm.SetParent(goRoot.bodyContainerTrm);
            }

            goRoot.bodyContainerTrm = null;
        }
        else
        {
            OnLoadResUnLoad();
        }

        //加载新模型
        curr_show_model_path = modelPath;
        // The path is recorded before the request, so a repeat Load of it before OnLoadOK arrives
        // takes the early branch above.
        Singleton<ResLoad>.instance.LoadAssetBundle(modelPath, OnLoadOK, null, true, null, false, true);

    }

    public void OnLoadResUnLoad()
    {
        if (string.IsNullOrEmpty(curr_show_model_path))
            return;
    }

    private void OnLoadOK(string path, UnityEngine.Object obj, object paramter)
    {
        isResLoadOver = true;
        nowSprPathName = path;
        goRoot.RemoveBody();
        // The event fires only if AddBody accepts the object; queued callbacks are not run here
        // but by OnResLoadOverCallBack.
        bool isOk = goRoot.AddBody(obj as GameObject);
        if (isOk)
        {
            dispatchEvent(EVENT_LOAD_CONTENT_OK, obj);
        }
    
    }

    public void OnRegisterLoadOverCallBack(Action<object> callback, object parameter=null)
	{
		if (resLoadOverAction == null) {
			resLoadOverAction = new List<Action<object>> ();
		}
        if (this.parameter == null)
        {
            this.parameter = new List<object>();
        }
        // A null callback is ignored, but only after both lists exist.
        if(callback == null)
        {
            return;
        }
		resLoadOverAction.Add (callback);
        this.parameter.Add(parameter);

		if (isResLoadOver) {
			OnResLoadOverCallBack ();
		}
	}
	
	public void OnResLoadOverCallBack()
	{
        Tick.AddDelayCallback(OnDelayResLoadOverCallBack, 0.3f, true);
	}

    private void OnDelayResLoadOverCallBack()
    {        
        // With IsActive false the callbacks are dropped without being called, because the queue is
        // cleared either way.
        if (resLoadOverAction != null && IsActive)
        {
            for (int i = 0; i < resLoadOverAction.Count; i++)
            {
                resLoadOverAction[i](parameter[i]);//回调加载完成处理 
            }
        }
        OnClearResLoadOverCallBack();
    }

	public bool GetIsResLoadOver()
	{
		return isResLoadOver;
	}
	
	public void OnClearResLoadOverCallBack()
	{
        if (resLoadOverAction != null)
        {
            resLoadOverAction.Clear();
            resLoadOverAction = null;
            parameter = null;
        }
	}

    public void ClearAll()
    {
        OnClearResLoadOverCallBack();

        curr_show_model_path = null;       
        nowSprPathName = string.Empty;
		isResLoadOver = false;
	}
    private SpriteGORoot goRoot
    {
        get
        {
            if (_goRoot == null)
            {
                // Caches the root only once it is found; while no SpriteGORootComp exists, the
                // getter returns null and retries on the next access.
                SpriteGORootComp comp = this.GetSpriteComp<SpriteGORootComp>();
                if (comp == null)
                {
                    return null;
                }
                _goRoot = comp.goRoot;
            }
            return _goRoot;
        }
    }
}
