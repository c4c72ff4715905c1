/*
 * Queues calls to a delegate together with their arguments and runs them spread over later frames,
 * one queued entry at a time. Each delegate gets one CallBackData entry, held both in _cbdTree,
 * which Update reads, and in _action, keyed by the delegate, so adding the same delegate again
 * appends arguments to its existing entry. The static constructor hooks Update into Tick, so work
 * begins on the first use of the class. An entry leaves both collections once it has no arguments
 * left or is removed by delegate or by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public static class QueueAction
{
	/// <summary>
	/// Holds the entry Update is currently running; it is cleared after that entry finishes.
	/// </summary>
	private static CallBackData cbd = null;

	private static ArrayDictionary<CallBackData> _cbdTree = new ArrayDictionary<CallBackData>();

	/// <summary>
	/// Keyed by delegate, and delegate equality compares target and method, so the same method on
	/// the same object maps to one entry.
	/// </summary>
	private static Dictionary<object, CallBackData> _action = new Dictionary<object, CallBackData>();

	private class CallBackDataComparer : IComparer<CallBackData>
	{
		public static CallBackDataComparer Default = new CallBackDataComparer();
		public int Compare(CallBackData x, CallBackData y)
		{
			return x.id - y.id;
		}
	}

	private class ActionComparer : IComparer<Action>
	{
		public static ActionComparer Default = new ActionComparer();
		public int Compare(Action x, Action y)
		{
			var v = x.GetHashCode() - y.GetHashCode();
			if (x == y && v != 0)
			{
				Debug.LogError("Error hashcode 重要错误.");
			}
			return v;
		}
	}

	private class CallBackData
	{
		/// <summary>
		/// Shared counter giving each entry a unique, increasing id, which AddCallback returns and
		/// RemoveCallback(int) accepts.
		/// </summary>
		private static int ID;
		public int id;
		public Action fun;
		public float duration;
		public float startTime;

		public CallBackData()
		{
			id = ID++;
		}

		internal virtual void AddInfo() { }

		/// <summary>
		/// Returns the delegate used as the _action key; the generic subclasses declare their own
		/// fun field and override this to return it.
		/// </summary>
		internal virtual object GetAction() { return fun; }

		internal virtual bool Execute()
		{
			if (fun != null) fun();
			return true;
		}
	}

	private class CallBackData<T> : CallBackData
	{
		public Action<T> fun;
		public List<T> list;

		public CallBackData() : base() { }

		public void AddInfo(T t)
		{
			if (list == null) list = new List<T>();
			list.Add(t);
		}

		internal override object GetAction()
		{
			return fun;
		}

		/// <summary>
		/// Runs queued arguments oldest first until none remain or the real time spent reaches
		/// duration, checked after each call, so at least one call always happens. With duration 0
		/// that is exactly one call per frame; for example, four queued values take four frames.
		/// Returns true only when the queue is empty.
		/// </summary>
		internal override bool Execute()
		{
			if (fun != null && list != null && list.Count > 0)
			{
				var startTime = Time.realtimeSinceStartup;
				while (list.Count > 0)
				{
					fun(list[0]);
					list.RemoveAt(0);
					if (Time.realtimeSinceStartup - startTime >= this.duration)
					{
						break;
					}
				}
				return list.Count == 0;
			}
			return true;
		}
	}

	private class CallBackData<T, U> : CallBackData
	{
		public Action<T, U> fun;
		public List<T> arg1;
		public List<U> arg2;

		public CallBackData() : base() { }

		public void AddInfo(T t, U u)
		{
			if (arg1 == null) arg1 = new List<T>();
			if (arg2 == null) arg2 = new List<U>();
			arg1.Add(t);
			arg2.Add(u);
		}

		internal override object GetAction()
		{
			return fun;
		}

		/// <summary>
		/// Same draining as the one-argument form; the argument lists are added to and removed from
		/// together so they stay aligned by index.
		/// </summary>
		internal override bool Execute()
		{
			if (fun != null && arg1 != null && arg1.Count > 0)
			{
				var startTime = Time.realtimeSinceStartup;
				while (arg1.Count > 0)
				{
					fun(arg1[0], arg2[0]);
					arg1.RemoveAt(0);
					arg2.RemoveAt(0);
					if (Time.realtimeSinceStartup - startTime >= this.duration)
					{
						break;
					}
				}
				return arg1.Count == 0;
			}
			return true;
		}
	}

	private class CallBackData<T, U, V> : CallBackData
	{
		public Action<T, U, V> fun;
		public List<T> arg1;
		public List<U> arg2;
		public List<V> arg3;

		public CallBackData() : base() { }

		public void AddInfo(T t, U u, V v)
		{
			if (arg1 == null) arg1 = new List<T>();
			if (arg2 == null) arg2 = new List<U>();
			if (arg3 == null) arg3 = new List<V>();
			arg1.Add(t);
			arg2.Add(u);
			arg3.Add(v);
		}

		internal override object GetAction()
		{
			return fun;
		}

		internal override bool Execute()
		{
			if (fun != null && arg1 != null && arg1.Count > 0)
			{
				var startTime = Time.realtimeSinceStartup;
				while (arg1.Count > 0)
				{
					fun(arg1[0], arg2[0], arg3[0]);
					arg1.RemoveAt(0);
					arg2.RemoveAt(0);
					arg3.RemoveAt(0);
					if (Time.realtimeSinceStartup - startTime >= this.duration)
					{
						break;
					}
				}
				return arg1.Count == 0;
			}
			return true;
		}
	}

	static QueueAction()
	{
		Tick.AddUpdate(Update);
	}

	private static void Update()
	{
		//加到延迟回调执行队列
		if (_cbdTree.Count > 0)
		{
			// Only the first entry of the list is worked on each frame; later entries wait until
			// it returns true and is removed.
			cbd = _cbdTree.GetList()[0];
			if (cbd != null && cbd.Execute())
			{
				_cbdTree.Remove(cbd);
				_action.Remove(cbd.GetAction());
				cbd = null;
			}
		}
	}

	public static void OnTTT()
	{
		Debug.LogError(_cbdTree.Count + "   000000  ");
		Debug.LogError(_action.Count + "     11111111   ");
	}

	//durtion是限制每次调用方法的执行时间
	public static int AddCallback<T>(Action<T> __fun, T arg1, float durtion = 0)
	{
		// An existing entry for this delegate gets the new argument appended and its duration
		// replaced by this call's value, and it keeps its id.
		if (_action.ContainsKey(__fun))
		{
			var cbData = ((CallBackData<T>)_action[__fun]);
			cbData.AddInfo(arg1);
			cbData.duration = durtion;
			return cbData.id;

		}
		else
		{
			// A new entry is registered in both collections so Update can find it by position and
			// later adds can find it by delegate.
			var cbData = new CallBackData<T>();
			cbData.fun = __fun;
			cbData.AddInfo(arg1);
			cbData.duration = durtion;
			_cbdTree.Add(cbData);
			_action.Add(__fun, cbData);
			return cbData.id;
		}
	}
	public static int AddCallback<T, U>(Action<T, U> __fun, T arg1, U arg2, float durtion = 0)
	{
		if (_action.ContainsKey(__fun))
		{
			var cbData = ((CallBackData<T, U>)_action[__fun]);
			cbData.AddInfo(arg1, arg2);
			cbData.duration = durtion;
			return cbData.id;

		}
		else
		{
			var cbData = new CallBackData<T, U>();
			cbData.fun = __fun;
			cbData.AddInfo(arg1, arg2);
			cbData.duration = durtion;
			_cbdTree.Add(cbData);
			_action.Add(__fun, cbData);
			return cbData.id;
		}
	}
	public static int AddCallback<T, U, V>(Action<T, U, V> __fun, T arg1, U arg2, V arg3, float durtion = 0)
	{
		if (_action.ContainsKey(__fun))
		{
			var cbData = ((CallBackData<T, U, V>)_action[__fun]);
			cbData.AddInfo(arg1, arg2, arg3);
			cbData.duration = durtion;
			return cbData.id;

		}
		else
		{
			var cbData = new CallBackData<T, U, V>();
			cbData.fun = __fun;
			cbData.AddInfo(arg1, arg2, arg3);
			cbData.duration = durtion;
			_cbdTree.Add(cbData);
			_action.Add(__fun, cbData);
			return cbData.id;
		}
	}

	public static void RemoveCallback(Action __fun)
	{
		var cbList = _cbdTree.GetList();
		for (int i = cbList.Count - 1; i >= 0; i--)
		{
			var cbd = cbList[i];
			if (cbd.fun == __fun)
			{
				_cbdTree.RemoveAt(i);
				_action.Remove(__fun);
				break;
			}
		}
	}
	public static void RemoveCallback<T>(Action<T> __fun)
	{
		var cbList = _cbdTree.GetList();
		for (int i = cbList.Count - 1; i >= 0; i--)
		{
			var cbd = cbList[i] as CallBackData<T>;
			if (cbd != null && cbd.fun == __fun)
			{
				_cbdTree.RemoveAt(i);
				_action.Remove(__fun);
				break;
			}
		}
	}
	public static void RemoveCallback<T, U>(Action<T, U> __fun)
	{
		var cbList = _cbdTree.GetList();
		for (int i = cbList.Count - 1; i >= 0; i--)
		{
			var cbd = cbList[i] as CallBackData<T, U>;
			if (cbd != null && cbd.fun == __fun)
			{
				_cbdTree.RemoveAt(i);
				_action.Remove(__fun);
				break;
			}
		}
	}
	public static void RemoveCallback<T, U, V>(Action<T, U, V> __fun)
	{
		var cbList = _cbdTree.GetList();
		for (int i = cbList.Count - 1; i >= 0; i--)
		{
			var cbd = cbList[i] as CallBackData<T, U, V>;
			if (cbd != null && cbd.fun == __fun)
			{
				_cbdTree.RemoveAt(i);
				_action.Remove(__fun);
				break;
			}
		}
	}
	//根据id删除
	public static void RemoveCallback(int __id)
	{
		// Since ids are unique, the loop stops at the first match and also drops that entry's
		// delegate key from _action.
		var cbList = _cbdTree.GetList();
		for (int i = cbList.Count - 1; i >= 0; i--)
		{
			var cbd = cbList[i];
			if (cbd.id == __id)
			{
				_cbdTree.RemoveAt(i);
				var key = cbd.GetAction();
				if (key != null)
				{
					_action.Remove(key);
				}
				break;
			}
		}
	}

	public static void Clear()
	{
		// Empties both collections without running anything still queued.
		if (_cbdTree != null && _cbdTree.Count > 0)
		{
			_cbdTree.Clear();
		}
		if (_action != null && _action.Count > 0)
		{
			_action.Clear();
		}
	}
}
