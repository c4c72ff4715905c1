/*
 * Stores the load callback on JsonNetManager, then registers seven JSON data types with it. These
 * include LevelJsonData and ConfigConstJsonData, which FightingManager and PhysicalController read
 * with GetJson.
 */
using UnityEngine;

public class JsonController : Singleton<JsonController>
{
    public void Init(Action LoadCallback)
    {
        Singleton<JsonNetManager>.instance.LoadCallback = LoadCallback;
        Singleton<JsonNetManager>.instance.AddJson<LevelJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<ConfigConstJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<ProplevelJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<GroupJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<ItemJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<LanguageJsonData>();
        Singleton<JsonNetManager>.instance.AddJson<RandomProplevelGuoupJsonData>();
    }
}
