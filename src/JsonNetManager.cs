/*
 * Loads each configuration table as text through ResLoad, parses it line by line into records
 * keyed by id, and stores every table under its record type so callers can fetch one record or the
 * whole list. AddJson must be called once per table type before loading completes. Each call
 * raises a pending count, each successful parse raises a done count, and LoadCallback runs when
 * the two match. Lookups made before a table is stored log an error and return null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class JsonNetManager:Singleton<JsonNetManager>
{
		public Action LoadCallback;

		/// <summary>
		/// Number of tables requested through AddJson, compared with jsonLoadOkCount to detect that
		/// every table is done.
		/// </summary>
		private int jsonCount = 0;

		private int jsonLoadOkCount = 0;

		//每个配置表的数据保存在一个字典中,然后以文件名保存在一个外字典中 
		private Dictionary<Type, Dictionary<string, JsonBaseData>> dicJsonData = new Dictionary<Type, Dictionary<string, JsonBaseData>>();

		

		/// <summary>
		/// 异步加载json文件
		/// </summary>
		public void AddJson<T>() where T : JsonBaseData
		{
				// Counted before the load starts, so a table whose parse throws never reaches the
				// done count and LoadCallback is not run.
				jsonCount++;
				Type type = typeof(T);
				if (dicJsonData.ContainsKey(type))
				{
						Debug.LogError("添加重复json= " + type);
				}
				//json文件的路径
				string path = Singleton<GameConfig>.instance.configPath + type;

				ResLoad.instance.LoadString<T>(path, OnLoadOK<T>, type, true, null, false);
		}

		//实际加载这个json文件
		private void OnLoadOK<T>(string path,UnityEngine.Object obj, object paramter) where T : JsonBaseData
		{
				Type type = typeof(T);

				try
				{
						//存放具体内容的Dictionary
						Dictionary<string, JsonBaseData> data = new Dictionary<string, JsonBaseData>();

				//字符串结果
						string content = obj.ToString();
						// Splitting on both CR and LF with empty entries removed gives one entry
						// per text line whatever the line ending.
						string[] sArray = content.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

						// Records sit between the first and last lines, and each ends with one
						// extra character that is cut off before parsing; for example, five lines
						// give three records.
						for (int i = 0; i < sArray.Length; i++)
						{ 
								//第一行和最后一行是无效信息
								if (i == 0 || i == (sArray.Length - 1))
										continue;

								//一行的一个json格式
								string tcontent = sArray[i].Remove(sArray[i].Length - 1);

								//使用JsonConvert这个类来封装
								T tdata = JsonConvert.DeserializeObject<T>(tcontent);
						
								//解析到的id值
								
								if (data.ContainsKey(tdata.id))
								{
										// A repeated id is logged and the first record with it is
										// kept.
										Debug.LogError("重复json " + type + "   id" + tdata.id);
								}
								else
								{
										data[tdata.id] = tdata;
								}

						}

						if (dicJsonData.ContainsKey(type))
						{
								Debug.LogError("重复json " + type);
						}
						else
						{
								dicJsonData[type] = data;
						}

						jsonLoadOkCount++;

						//都加载好啦，进入游戏
						if (jsonCount == jsonLoadOkCount)
						{
								if (LoadCallback != null)
								{
										Debug.LogError("配置加载完成，执行回调");
										LoadCallback();
								}
								else{
										Debug.LogError("配置加载完成回调为null");
								}
						}
				}
				catch
				{
						Debug.LogError("json解析错误    " + type);
				}


		}

		//根据id获取json文件
		public T GetJson<T>(string id) where T : JsonBaseData
		{
				return GetJson<T>(typeof(T), id);
		}
		//根据id获取json文件
		public T GetJson<T>(int id) where T : JsonBaseData
		{
				// Both public overloads use the id as a string key, so GetJson<T>(5) and
				// GetJson<T>("5") find the same record.
				return GetJson<T>(typeof(T), id.ToString());
		}

		public List<T> GetJsonAllList<T>() where T : JsonBaseData
		{
			List<T> jsons = null;
			Type type = typeof(T);
			//先检查这个配置表里面的数据是否已经加载好了
			if (dicJsonData.ContainsKey(type))
			{
					Dictionary<string, JsonBaseData> datas = dicJsonData[type];
				  
					if (datas == null || datas.Count ==0)
					{
							Debug.LogError("没有json数据,或者json数据为0 " + type);
							return null;
					}
					jsons = new List<T>();

					foreach (JsonBaseData item in datas.Values)
					{
							jsons.Add((T)item);
					}


					return jsons;
			}
			Debug.LogError("没有json数据,或者json数据为0 " + type);
			return jsons;
		}

		//根据id从这个配置表里面获取相应数组ID的数据
		private T GetJson<T>(Type t, string id) where T : JsonBaseData
		{
				//先检查这个配置表里面的数据是否已经加载好了
				if (dicJsonData.ContainsKey(t) && dicJsonData[t].ContainsKey(id))
				{
						return (T)dicJsonData[t][id];
				}
				Debug.LogError("没有找到json数据type " + t + "  id " + id);
				return default(T);
		}
}
