/*
 * Holds the shared scene scaffolding: the Main component, a UI camera and canvases found by name,
 * and container objects created on demand. Init must run first; it stores Main and then names,
 * parents and resets the containers, whose getters create bare GameObjects on first access. The
 * character, scenes and audio containers go under ScenesRoot, while the hidden root stays
 * top-level and inactive. The name lookups depend on those objects already existing in the loaded
 * scene.
 */
using Eldara.Service.Core;
using UnityEngine;

public class GameInstance : Singleton<GameInstance>
{
	public GameObject tempGo;
	private Main _main;
	private GameObject _mainObj;
	private Transform _mainTransform;
	private GameObject _guiCameraObject;
	private Camera _guiCamera;
	private Transform _canvasBottomTransform;
	private Transform _canvasMediumTransform;
	private Transform _canvasTopTransform;
	private GameObject _scenesRoot;
	private GameObject _characterContainer;
	private GameObject _scenesContainer;
	private GameObject _hideRootContainer;
	private Transform _hideRootContainerTransform;
	private GameObject _audioContainer;
	private Transform _audioContainerTransform;
	public GameInstance()
	{
	}

	public void Init(Main tempMain)
	{
		this.Main = tempMain;
		//新建 5 个 GameObject 类型的物体 , 并且初始化
		SetNewGo(ScenesRoot,        "ScenesRoot", null);
		SetNewGo(CharacterContainer,"CharacterGo",ScenesRoot.transform);
		SetNewGo(ScenesContainer,"ScenesContainer",ScenesRoot.transform);
		SetNewGo(HideRootContainer,"HideRootContainer",null);
        SetNewGo(AudioContainer, "AudioContainer", ScenesRoot.transform);
    }
	//主节点
	public Main Main
	{
		get
		{
			return this._main;
		}
		set
		{
			// Changing Main also refreshes MainObj and, through that setter, MainTransform, so the
			// three stay consistent; a null value that differs from the current one fails when its
			// gameObject is read.
			if (this._main != value)
			{
				this._main = value;
				this.MainObj = this._main.gameObject;
			}
		}
	}

	//设置 和 获取 gameobject
	public GameObject MainObj
	{
		get
		{
			return this._mainObj;
		}
		set
		{
			if (this._mainObj != value)
			{
				this._mainObj = value;
				this._mainTransform = this._mainObj.transform;
			}
		}
	}

	public Transform MainTransform
	{
		get
		{
			return this._mainTransform;
		}
	}

	public Camera GUICamera
	{
		get
		{
			// Both the found object and its Camera are cached; when UiCamera is absent this
			// returns null and the search repeats on the next read.
			if (this._guiCamera == null)
			{
				if (this._guiCameraObject == null )
					this._guiCameraObject = GameObject.Find("UiCamera");
				if(this._guiCameraObject !=null)
                    this._guiCamera = this._guiCameraObject.GetComponent<Camera>();
			}
			return this._guiCamera;
		}
	}
	public Transform CanvasBottomTransform
	{
		get
		{
			// The canvas is found by name once and cached; Unity's null check also treats a
			// destroyed transform as null, so a replaced canvas is looked up again.
			if(this._canvasBottomTransform == null)
			{
				GameObject canvasGo = GameObject.Find("BottomCanvas");
				if (canvasGo == null )
				{
                    Debug.LogError("未找到 BottomCanvas");
                }
				this._canvasBottomTransform = canvasGo.transform;
                
			}
       
            return this._canvasBottomTransform;
		}
	}

	public Transform CanvasMediumTransform
	{
		get
		{
			if (this._canvasMediumTransform == null)
			{
				GameObject canvasGo = GameObject.Find("MediumCanvas");
				if (canvasGo == null)
				{
					Debug.LogError("未找到 MediumCanvas");
				}
				this._canvasMediumTransform = canvasGo.transform;

			}

			return this._canvasMediumTransform;
		}
	}

	public Transform CanvasTopTransform
	{
		get
		{
			if(this._canvasTopTransform == null)
			{
				GameObject canvasGo = GameObject.Find("TopCanvas");
				if(canvasGo == null)
				{
                    Debug.LogError("未找到 TopCanvas");
                }
				this._canvasTopTransform = canvasGo.transform;
			}
			return this._canvasTopTransform;
		}
	}

	/// <summary>
	/// Get the scenes root.
	/// </summary>
	/// <value>The scenes root.</value>
	public GameObject ScenesRoot
	{
		get
		{
			// A destroyed or never-created root compares equal to null in Unity, so reading this
			// yields a fresh unnamed GameObject.
			if(this._scenesRoot == null)
			{
				this._scenesRoot = new GameObject();
			}
			return _scenesRoot;
		}
		set
		{
			this._scenesRoot = value;
		}
	}

	/// <summary>
	/// 获取角色根节点.
	/// </summary>
	/// <value>The character container.</value>
	public GameObject CharacterContainer
	{
		get
		{
			if(this._characterContainer == null)
			{
				this._characterContainer = new GameObject();
			}
			return _characterContainer;
		}
		set
		{
			this._characterContainer = value;
		}
	}

	/// <summary>
	/// 获取场景容器.
	/// </summary>
	/// <value>The levels container.</value>
	public GameObject ScenesContainer
	{
		get
		{
			if(this._scenesContainer == null)
			{
				this._scenesContainer = new GameObject();
			}
			return _scenesContainer;
		}
		set
		{
			this._scenesContainer= value;
		}
	}

	/// <summary>
	/// 获取隐藏的根节点.
	/// </summary>
	/// <value>The hide root GameObject.</value>
	public GameObject HideRootContainer
	{
		get
		{
			if(this._hideRootContainer == null)
			{
				// The transform is cached and the object is deactivated as it is created, so
				// anything parented under it is hidden too.
				this._hideRootContainer = new GameObject();
				HideRootContainerTransform = this._hideRootContainer.transform;
				this._hideRootContainer.SetActive(false);
			}
			return _hideRootContainer;
		}
		set
		{
			// A replacement assigned here also has its transform cached and is deactivated.
			this._hideRootContainer = value;
			HideRootContainerTransform = this._hideRootContainer.transform;
			this._hideRootContainer.SetActive(false);
		}
	}

	public Transform HideRootContainerTransform
	{
		get
		{
			return this._hideRootContainerTransform;
		}
		set
		{
			this._hideRootContainerTransform = value;
		}
	}

	/// <summary>
	/// 获取声音容器.
	/// </summary>
	/// <value>The music container.</value>
	public GameObject AudioContainer
	{
		get
		{
			if(this._audioContainer == null)
			{
				this._audioContainer = new GameObject();
				// The transform is cached as soon as the object is created, which keeps
				// AudioContainerTransform in step with the container.
				AudioContainerTransform = this._audioContainer.transform;
			}
			return _audioContainer;
		}
		set
		{
			this._audioContainer = value;
			AudioContainerTransform = this._audioContainer.transform;
		}
	}

	/// <summary>
	/// 获取声音节点transform.
	/// </summary>
	/// <value>The music container transform.</value>
	public Transform AudioContainerTransform
	{
		get
		{
			return _audioContainerTransform;
		}
		set
		{
			this._audioContainerTransform = value;
		}
	}

	/// <summary>
	/// Sets the new go.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="name">Name.</param>
	/// <param name="parentTar">Parent tar.</param>
	private void SetNewGo(GameObject go,string name,Transform parentTar)
	{
		// The object is reparented only when a parent is given. Local position and rotation are
		// then zeroed and scale set to one, so the object sits exactly on its parent; these resets
		// override the world position that SetParent keeps by default.
		go.name = name;
		if(parentTar != null)
		{
			go.transform.SetParent(parentTar);
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
		
	}
}
