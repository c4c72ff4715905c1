/*
 * Keeps the registry of live 3D sprites in two indexes, one by type and then id and one by id
 * alone, plus the current hero reference. CreateSprite takes a sprite from the script pool,
 * activates it under CharacterContainer and records it in both indexes. Removal is deferred:
 * DestroySprite only queues a mark, and Purge, run from the late update registered in the
 * constructor, tears the sprite down and pools it. The query methods walk the type index, so they
 * still see sprites that are marked but not yet purged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Eldara.Game.Sprite;

/// <summary>
/// 管理当前地图中的所有角色
/// </summary>
public class SpritesManager3D : Singleton<SpritesManager3D>
{
	
	#region SingleTardInfo

	private class SpriteMark
	{
		public ulong id;
	}

	#endregion
	private TBaseSprite3D _hero;

	/// <summary>
	/// 主角
	/// </summary>
	public TBaseSprite3D hero
	{
		get
		{
			return this._hero;
		}
		set
		{
			// Setting a hero also sets its isHero flag. Assigning null clears only the reference
			// and leaves the previous hero's flag as it was.
			this._hero = value;
			if (this._hero != null)
			{
				this._hero.isHero = true;
			}
		}
	}

	/// <summary>
	/// 只是解除主角的引用
	/// </summary>
	public void UnloadHero()
	{
		if (this._hero != null)
		{
			this._hero.isHero = false;
			this._hero = null;
		}
	}

	//存所有精灵，不区分类型
	private Dictionary<int, Dictionary<ulong, TBaseSprite3D>> _spriteTypeDict = new Dictionary<int, Dictionary<ulong, TBaseSprite3D>>();

	/// <summary>
	/// Keyed by id alone. Two sprites with id 5 and types 1 and 2 both sit in the type index, but
	/// here the later one replaces the earlier.
	/// </summary>
	private Dictionary<ulong, TBaseSprite3D> _spriteDict = new Dictionary<ulong, TBaseSprite3D>();

	/// <summary>
	/// Pending removals, filled by DestroySprite and emptied by Purge.
	/// </summary>
	private List<SpriteMark> tobeRemoveSpriteList = new List<SpriteMark>();

	public SpritesManager3D()
	{
		// Purge runs in every late update from here on.
		Tick.AddLateUpdate(tLateUpdate);
	}

	public T CreateSprite<T>(ulong id, int type, string prefabName, ulong guid) where T : TBaseSprite3D, new()
	{
		// Creating a sprite that already exists returns it and cancels the first pending removal
		// mark with that id, so a destroy followed by a create before the next Purge keeps the
		// sprite. The cast yields null if the existing sprite is not a T.
		TBaseSprite3D preSprite = GetSprite(id, type);
		if (preSprite != null)
		{
			int removeIdx = -1;
			int j = tobeRemoveSpriteList.Count;
			for (int i = 0; i < j; i++)
			{
				SpriteMark info = tobeRemoveSpriteList[i];
				if (info.id == id)
				{
					removeIdx = i;
					break;
				}
			}
			if (removeIdx != -1)
			{
				tobeRemoveSpriteList.RemoveAt(removeIdx);
			}
			return preSprite as T;
		}

		if (GetSprite(id, type) != null)
		{
			Debug.LogError("sprsMgr.CreaeteSprite,之前没销毁:" + id + " " + type);
			this.DoDestroySprite(id, type, true);
		}
		if (!this._spriteTypeDict.ContainsKey(type))
		{
			this._spriteTypeDict[type] = new Dictionary<ulong, TBaseSprite3D>();
		}

		// The pooled object already has its placeholder GameObject from construction. Here it is
		// moved back under CharacterContainer and activated before Init.
		T sprite = ScriptPool<T>.GetIdleObject(true);
		GameObject container = sprite.gameObject;
		GameUtils.SetParent(container.transform, GameInstance.instance.CharacterContainer.transform);
        container.layer = (int) SpriteLayerEnum.Sprite;
		container.SetActive(true);
		sprite.Init(id, type, guid, container.transform);
		// Registered in both indexes. The id index entry is overwritten if another type already
		// used the same id.
		this._spriteTypeDict[type][id] = sprite;
		this._spriteDict[id] = sprite;
		return sprite;
	}

	public void DestroySprite(ulong id, bool immediately = true)
	{
        TBaseSprite3D sprite = GetSprite(id);
        if (sprite != null)
        {
            // Only a mark is queued, and the sprite stays registered and queryable until the next
            // Purge. Unknown ids are ignored. A repeated call adds a second mark, which Purge
            // skips, and the last immediately value wins.
            sprite.isDestroyImmediately = immediately;
            SpriteMark info = new SpriteMark();
            info.id = id;
            tobeRemoveSpriteList.Add(info);
        }
    }

	/// <summary>
	/// 销毁一个精灵
	/// </summary>
	/// <param name="id"></param>
	/// <param name="type"></param>
	/// <param name="immediately">是否马上将游戏物体销毁,默认false,回收到对象池中</param>
	private void DoDestroySprite(ulong id, int type, bool immediately = true)
	{

		Dictionary<ulong, TBaseSprite3D> dict;
		TBaseSprite3D sprite;
		// Only the type index decides whether teardown runs. The id index entry is removed at the
		// end either way.
		if (_spriteTypeDict.TryGetValue(type, out dict) && dict.TryGetValue(id, out sprite))
		{
			dict.Remove(id);
			if (sprite != null)
			{
			    TActor actor = sprite as TActor;
				// The body goes back to the GameObject pool under Data.AvatarPath before tDispose,
				// because tDispose clears Data.
				Singleton<GameObjectPoolMangger>.instance.Recycle(actor.Data.AvatarPath, actor.GoRoot.bodyContainer);
				sprite.tDispose(immediately);
				sprite.OnBeforePushToPool();

				if (sprite.gameObject != null)
				{
					sprite.gameObject.transform.SetParent(GameInstance.instance.HideRootContainerTransform.transform);
                    sprite.gameObject.SetActive(false);
					sprite.gameObject.name = sprite.GetType().Name;
				}

				// These are exact type checks: only THero and TPlayer go back to their script
				// pools.
				Type typeClass = sprite.GetType();
				if (typeClass == typeof (THero))
				{
					ScriptPool<THero>.RecoveryObject(sprite as THero);
				}
				else if (typeClass == typeof (TPlayer))
				{
					ScriptPool<TPlayer>.RecoveryObject(sprite as TPlayer);
				}
			}
		}
		if (_spriteDict.ContainsKey(id)) _spriteDict.Remove(id);
	}

	internal void tLateUpdate()
	{
		Purge();
	}

	private void Purge()
	{
		// Each mark is resolved through the id index and destroyed with the sprite's own id and
		// type. Marks whose id no longer resolves, such as duplicates, are skipped, and then the
		// list is cleared.
		int cnt = tobeRemoveSpriteList.Count;
		if (cnt > 0)
		{
			for (int i = 0; i < cnt; i++)
			{
				TBaseSprite3D sprite = GetSprite(tobeRemoveSpriteList[i].id);
				if (sprite != null)
				{
					DoDestroySprite(sprite.tID, sprite.tType, sprite.isDestroyImmediately);
				}
			}
			tobeRemoveSpriteList.Clear();
		}
	}

	//请勿轻易使用
	public void Clear(bool destroyHero = false)
	{
		// Enumerating both levels while calling DestroySprite works because DestroySprite only
		// queues marks and never edits the dictionaries. The hero is kept unless destroyHero is
		// true.
		Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
		TBaseSprite3D _tmpSprite = null;
		while (enumer1.MoveNext())
		{
			Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = enumer1.Current.Value.GetEnumerator();
			while (enumer2.MoveNext())
			{
				_tmpSprite = enumer2.Current.Value;
				if (!destroyHero && _tmpSprite.isHero)
				{
					continue;
				}
				DestroySprite(_tmpSprite.tID, true);
			}
		}
	}


	/// <summary>
	/// 获取距离某个精灵 指定距离内 的所有精灵
	/// </summary>
	/// <param name="srcSprite">目标精灵</param>
	/// <param name="dis">距离</param>
	public List<TBaseSprite3D> GetSpritesInDistance(TBaseSprite3D srcSprite, float dis, params int[] types)
	{
		List<TBaseSprite3D> result = new List<TBaseSprite3D>();

		// With no types, every sprite within dis is included, boundary inclusive. srcSprite
		// itself, at distance 0, is among them whenever dis is at least 0.
		if (types == null || types.Length == 0)
		{
			//遍历所有类型
			Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
			while (enumer1.MoveNext())
			{
				Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					TBaseSprite3D sprite = enumer2.Current.Value;
					float dd = Vector3.Distance(sprite.transform.position, srcSprite.transform.position);
					if (dd <= dis)
					{
						result.Add(sprite);
					}
				}
			}
		}
		else
		{
			// With types given, the test is strictly less than dis. Unknown types are skipped, and
			// a type listed twice adds its sprites twice.
			int j = types.Length;
			for (int i = 0; i < j; i++)
			{
				if (_spriteTypeDict.ContainsKey(types[i]))
				{
					Dictionary<ulong, TBaseSprite3D> dict = _spriteTypeDict[types[i]];
					Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
					while (enumer2.MoveNext())
					{
						TBaseSprite3D sprite = enumer2.Current.Value;
						float dd = Vector3.Distance(sprite.transform.position, srcSprite.transform.position);
						if (dd < dis)
						{
							result.Add(sprite);
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 获取距离某个精灵 z轴指定距离内 的所有精灵
	/// </summary>
	/// <param name="srcSprite">目标精灵</param>
	/// <param name="dis">距离</param>
	public List<TBaseSprite3D> GetSpritesInDistanceZ(TBaseSprite3D srcSprite, float dis)
	{
		List<TBaseSprite3D> result = new List<TBaseSprite3D>();

		//遍历所有类型
		Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
		while (enumer1.MoveNext())
		{
			Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
			Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
			while (enumer2.MoveNext())
			{
				TBaseSprite3D sprite = enumer2.Current.Value;
				// Only the z difference counts; for example, z 3 and z 10 are 7 apart whatever x
				// and y are. srcSprite itself is included.
				float dd = Mathf.Abs(sprite.transform.position.z - srcSprite.transform.position.z);
				if (dd <= dis)
				{
					result.Add(sprite);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 获取距离某个精灵最近的精灵
	/// </summary>
	public TBaseSprite3D GetNearestSprite(TBaseSprite3D src, int type = -1)
	{
		float dis = float.MaxValue;
		TBaseSprite3D rlt = null;
		TBaseSprite3D sprite = null;
		// A type of -1 searches all types.
		if (type == -1)
		{
			//遍历所有类型
			Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
			while (enumer1.MoveNext())
			{
				Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					sprite = enumer2.Current.Value;
					// The source is skipped by matching both id and type. The strict < keeps the
					// first sprite found on ties, and null comes back when no other sprite is
					// registered.
					if (sprite.tID == src.tID && sprite.tType == src.tType)
					{
						continue;
					}
					float dd = Vector3.Distance(sprite.transform.position, src.transform.position);
					if (dd < dis)
					{
						dis = dd;
						rlt = sprite;
					}
				}
			}
		}
		else
		{
			Dictionary<ulong, TBaseSprite3D> dict = null;
			if (_spriteTypeDict.TryGetValue(type, out dict))
			{
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					sprite = enumer2.Current.Value;
					if (sprite.tID == src.tID && sprite.tType == src.tType)
					{
						continue;
					}
					float dd = Vector3.Distance(sprite.transform.position, src.transform.position);
					if (dd < dis)
					{
						dis = dd;
						rlt = sprite;
					}
				}
			}
		}
		return rlt;
	}

	/// <summary>
	/// 获取某个精灵
	/// </summary>
	/// <param name="id"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public TBaseSprite3D GetSprite(ulong id, int type)
	{
		if (this._spriteTypeDict == null)
		{
            return null;
		}
		Dictionary<ulong, TBaseSprite3D> dict = null;
		TBaseSprite3D sprite = null;
		// Both the type and the id must match, unlike the id-only overload below.
		if (_spriteTypeDict.TryGetValue(type, out dict) && dict.TryGetValue(id, out sprite))
		{
			return sprite;
		}
		return null;
	}

    public TBaseSprite3D GetSprite(ulong id)
    {
        if (this._spriteDict != null)
        {
            TBaseSprite3D sprite = null;
            if (_spriteDict.TryGetValue(id, out sprite))
            {
                return sprite;
            }
        }
        return null;
    }
    /// <summary>
    /// 通过某种方法(比如判断名字)查找单位
    /// </summary>
    /// <param name="func"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public TBaseSprite3D Find(Func<TBaseSprite3D, bool> func, int type = -1)
	{
		if (type == -1)
		{
			//遍历所有类型
			Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
			while (enumer1.MoveNext())
			{
				Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					// Returns the first match in dictionary enumeration order, which callers
					// should not treat as meaningful.
					if (func(enumer2.Current.Value))
					{
						return enumer2.Current.Value;
					}
				}
			}
		}
		else
		{
			Dictionary<ulong, TBaseSprite3D> dict = null;
			if (_spriteTypeDict.TryGetValue(type, out dict))
			{
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					if (func(enumer2.Current.Value))
					{
						return enumer2.Current.Value;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 通过某种方法(比如判断名字)查找单位列表
	/// </summary>
	/// <param name="func"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public List<TBaseSprite3D> FindSprites(Func<TBaseSprite3D, bool> func, int type = -1)
	{
		List<TBaseSprite3D> target = new List<TBaseSprite3D>();
		if (type == -1)
		{
			//遍历所有类型
			Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
			while (enumer1.MoveNext())
			{
				Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					if (func(enumer2.Current.Value))
					{
						target.Add(enumer2.Current.Value);
					}
				}
			}
		}
		else
		{
			Dictionary<ulong, TBaseSprite3D> dict = null;
			if (_spriteTypeDict.TryGetValue(type, out dict))
			{
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					if (func(enumer2.Current.Value))
					{
						target.Add(enumer2.Current.Value);
					}
				}
			}
		}
		return target;
	}

	/// <summary>
	/// 用 指定行为 遍历 所有特定类型/所有 精灵
	/// </summary>
	/// <param name="action"></param>
	public void ForEach(Action<TBaseSprite3D> action, int type = -1)
	{
		// Creating a new sprite from the callback adds dictionary entries during enumeration and
		// makes MoveNext throw. The same holds for Find and FindSprites. DestroySprite only queues
		// a mark, so it does not do this.
		if (type == -1)
		{
			//遍历所有类型
			Dictionary<int, Dictionary<ulong, TBaseSprite3D>>.Enumerator enumer1 = _spriteTypeDict.GetEnumerator();
			while (enumer1.MoveNext())
			{
				Dictionary<ulong, TBaseSprite3D> dict = enumer1.Current.Value;
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					action(enumer2.Current.Value);
				}
			}
		}
		else
		{
			Dictionary<ulong, TBaseSprite3D> dict = null;
			if (_spriteTypeDict.TryGetValue(type, out dict))
			{
				Dictionary<ulong, TBaseSprite3D>.Enumerator enumer2 = dict.GetEnumerator();
				while (enumer2.MoveNext())
				{
					action(enumer2.Current.Value);
				}
			}
		}
	}
}
