/*
 * Streams a level forward along z as the hero advances. It loads background segments, spawns props
 * from weighted config tables, places a ground distance marker every 100 units and broadcasts
 * tutorial and warning events. Init loads five segments and registers Update with Tick. On each
 * tick, Update loads a new segment and recycles the oldest once the hero crosses the next 30-unit
 * boundary. It spawns props when the hero gets within 40 units of the current level row's z, then
 * moves to the next row, switching to a random row group at a configured row id. Spawned props are
 * tracked in taList, and the clearing methods destroy them through it.
 */
using UnityEngine;
using System;
using Eldara.Game.Sprite;
using System.Collections.Generic;

/// <summary>
/// Pairs a loaded scene segment with the path it was loaded from, so it can be returned to the
/// object pool under that same path.
/// </summary>
public class sceneInfo
{
	public GameObject go;
	public string path;
}
/// <summary>
/// 场景管理器
/// </summary>
public class SceneController : Singleton<SceneController>
{
    /// <summary>
    /// Cached hero; Update fetches it again from SpritesManager3D while it is still null.
    /// </summary>
    THero hero;
    /// <summary>
    /// Running total of Distance added by spawned items; CreateDaoju grows it, which pushes both
    /// the next spawn point and later item positions further ahead.
    /// </summary>
    public float itemOffsetZ = 0;
    /// <summary>
    /// Current level row; its Left/Mid/RightItemGroup strings drive CreateDaoju, and its id is
    /// stamped onto every prop.
    /// </summary>
    private ProplevelJsonData proplevelJsonData;

    /// <summary>
    /// 是否刷新道具
    /// </summary>
    public bool isRefreshItem = true;

    /// <summary>
    /// Row z relative to the hero's start; each row's Distance replaces it outside a random group
    /// and is added to it inside one.
    /// </summary>
    private int proplevelJsonDataDistance;//距离
                                          /// <summary>
                                          /// 每关初始化位置偏移变量
                                          /// </summary>
    int InitPosOffsetZ = 40;
    /// <summary>
    /// 加载完成的场景计数(累加)
    /// </summary>
    private int loadSceneCallBackCount = 0;

    /// <summary>
    /// Slot of the next segment to load; starting at -1 puts the first initial segment at z -30,
    /// behind the start.
    /// </summary>
    int loadSceneCount = -1;
    /// <summary>
    /// 场景放在z方向上的偏移
    /// </summary>
    float loadOffsetZ = 30;
    /// <summary>
    /// Together with initSceneCount, this sets the load threshold. After Init, loadSceneCount is 4,
    /// so the threshold 30 × (4 − 5 + 1) is 0, and the first extra segment loads once the hero
    /// passes z 0.
    /// </summary>
    int loadSceneOffset = 1;
    int initSceneCount = 5;
    /// <summary>
    /// Segments in the order their loads completed; Update recycles from the front.
    /// </summary>
    List<sceneInfo> sceneGoList = new List<sceneInfo>();

    /// <summary>
    /// Starts from level row 1. The five initial loads use slots -1 to 3, placing segments at z
    /// -30, 0, 30, 60 and 90 once OnLoadOK runs for each.
    /// </summary>
    public void Init()
    {
        proplevelJsonData = JsonNetManager.Instance.GetJson<ProplevelJsonData>(1);
        proplevelJsonDataDistance = proplevelJsonData.Distance;
        proplevelRandomId = JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.ProplevelRandomId.Trim()).Value;
        randomProplevelGuoupJsonData = null;

        itemOffsetZ = 0;
        isRefreshItem = true;
        GetHero();
        initSceneCount = 5;
        for (int i=0;i < initSceneCount; i++)
        {
            // Int Random.Range excludes its upper bound, so with randomId 4 the segment suffix is
            // 1, 2 or 3.
            int pathId = UnityEngine.Random.Range(1, randomId);
            LoadInfo info = new LoadInfo();
            info.pathId = pathId;
            info.count = loadSceneCount; 
            LoadScene(GameConfig.Instance.ScenePath + pathId, info);
            loadSceneCount++;
        }

        // Registers Update with Tick; IsCheck(false) stops streaming and spawning.
        IsCheck(true);
    }
    void GetHero()
    {
        hero = SpritesManager3D.Instance.hero as THero;
    }
    public void IsCheck(bool isCheck)
    {
        if (isCheck)
        {
            Tick.AddUpdate(Update);
        }
        else
        {
            Tick.RemoveUpdate(Update);
        }

    }
    /// <summary>
    /// Exclusive upper bound for the random scene segment suffix.
    /// </summary>
    int randomId = 4;
    /// <summary>
    /// 设置道具难度
    /// </summary>
    /// <param name="id"></param>
    public void SetProplevelJsonDataId(string id)
    {
        // Jumps to the given row and takes its Distance as absolute; ignored once a random row
        // group has been picked, because distances are then accumulated.
        if (randomProplevelGuoupJsonData == null)
        {
            proplevelJsonData = JsonNetManager.Instance.GetJson<ProplevelJsonData>(id);
            proplevelJsonDataDistance = proplevelJsonData.Distance;
        }
    }

    /// <summary>
    /// Every prop spawned through loadTplayer and ShuaQian; the clearing methods destroy sprites
    /// through this list.
    /// </summary>
    List<TActor> taList = new List<TActor>();

    /// <summary>
    /// Obstacles the hero has passed in the current 15-second window; three distinct ones trigger
    /// the warning UI.
    /// </summary>
    List<TPlayer> zhangaiList = new List<TPlayer>();

    void Update()
    {
        if (hero == null)
        {
            GetHero();
            if (hero == null)
            {
                return;
            }
        }
        //加载场景
        if (hero.spacial.worldPosi.z > (loadOffsetZ * (loadSceneCount - initSceneCount + loadSceneOffset)))
        {
            // Example: with loadSceneCount 5 the threshold is 30, so at hero z 31 slot 5 loads at
            // z 150 and the count becomes 6, moving the threshold to 60.
            int pathId = UnityEngine.Random.Range(1, randomId);
            LoadInfo info = new LoadInfo();
            info.pathId = pathId;
            info.count = loadSceneCount;
            LoadScene(GameConfig.Instance.ScenePath + pathId, info);
            
            loadSceneCount++;
            //场景销毁回收
            if (sceneGoList.Count > 0)
            {
                // The oldest completed segment goes back to the pool as soon as a new load starts,
                // before that load has completed.
                GameObjectPoolMangger.Instance.Recycle(sceneGoList[0].path, sceneGoList[0].go);
                sceneGoList.RemoveAt(0);
            }
        }
        //生成道具
        if (GameDta.Instance.IsStart && isRefreshItem && proplevelJsonData != null)
        {
            // Tutorial step 1 on a first run: props aren't spawned; the tutorial is shown once the
            // hero is more than 3 units past the start, unless after a resurrection.
            if (GameUtils.GetPlayerPrefsInt("xinshouYindao") == 0 && 
                GameDta.Instance.xinshouYindaoEnum == XinshouYindaoEnum.OpenXinshouyindaoUi_1)
            {
                if(hero.spacial.worldPosi.z - GameDta.Instance.heroStartPos.z > 3
                    && !GameDta.Instance.isResurrection)
                {
                    EventCenter.Broadcast<bool>(EGameEvent.eeGameEvent_Show_XinshouYindao, true);
                }
            }
            else
            {
                if (ceshi.isShuaxinDaoju)
                {
                    // Spawns when the hero is within InitPosOffsetZ (40) of the row's item z.
                    // Example: Distance 50, start z 0 and itemOffsetZ 0 fire at hero z above 10,
                    // with items placed near z 50.
                    if (hero.spacial.worldPosi.z > (proplevelJsonDataDistance + GameDta.Instance.heroStartPos.z - InitPosOffsetZ + itemOffsetZ))
                    {
                        if (GameDta.Instance.xinshouYindaoEnum == XinshouYindaoEnum.Huaping_2)
                        {
                            // During Huaping_2 this returns from Update, so the hint scans and
                            // ground markers below are skipped too.
                            return;
                        }
                        CreateDaoju();
                        // Before the switch id, steps to the next row, replacing Distance outside
                        // a group and adding it inside one. At the switch id, a random row group
                        // is picked, its end id becomes the next switch point and its start row's
                        // Distance is added.
                        if (proplevelJsonData.id != proplevelRandomId.ToString())
                        {
                            if(randomProplevelGuoupJsonData != null)
                            {
                                proplevelJsonData = JsonNetManager.Instance.GetJson<ProplevelJsonData>(int.Parse(proplevelJsonData.id) + 1);
                                proplevelJsonDataDistance += proplevelJsonData.Distance;
                            }
                            else
                            {
                                proplevelJsonData = JsonNetManager.Instance.GetJson<ProplevelJsonData>(int.Parse(proplevelJsonData.id) + 1);
                                proplevelJsonDataDistance = proplevelJsonData.Distance;
                            }
                        }
                        else
                        {
                            List<RandomProplevelGuoupJsonData> jsonList = JsonNetManager.Instance.GetJsonAllList<RandomProplevelGuoupJsonData>();
                            int index = UnityEngine.Random.Range(0, jsonList.Count);
                            randomProplevelGuoupJsonData = jsonList[index];
                            proplevelRandomId = randomProplevelGuoupJsonData.PropleveEndId;
                            proplevelJsonData = JsonNetManager.Instance.GetJson<ProplevelJsonData>(randomProplevelGuoupJsonData.PropleveStartId);
                            proplevelJsonDataDistance += proplevelJsonData.Distance;
                        }
                        // After each spawn, props more than 20 units behind the hero are
                        // destroyed.
                        shanchuHoumianTa();
                    }
                }

            }
            // At most every 0.5 s, broadcasts a hint for each prop less than 8 units ahead of the
            // hero; props behind the hero also meet this test.
            if (Time.time - xinshouYindaoTishiTime > 0.5f)
            {
                for (int i = 0; i < taList.Count; i++)
                {
                    if (taList[i] != null && taList[i].Data != null)
                    {
                        if (taList[i].spacial.worldPosi.z - hero.spacial.worldPosi.z < 8)
                        {
                            EventCenter.Broadcast<TActor>(EGameEvent.eeGameEvent_Show_XinshouYindao_zhangai, taList[i]); 
                        }
                    }
                }
                xinshouYindaoTishiTime = Time.time;
            }
            //撞障碍提示
            List<TBaseSprite3D> spritesInDistanceZList = SpritesManager3D.Instance.GetSpritesInDistanceZ(hero, 1f);
            // Counts obstacles the hero has moved more than 1 unit past. luzhangTp keeps the
            // latest one from counting twice, and the third distinct obstacle clears the list and
            // broadcasts the warning.
            for (int i=0;i< spritesInDistanceZList.Count; i++)
            {
                TPlayer statictp = spritesInDistanceZList[i] as TPlayer;
                if (statictp != null && statictp.Data != null)
                {
                    if ((hero.spacial.worldPosi.z - statictp.spacial.worldPosi.z) > 1 && luzhangTp != statictp)
                    {
                        if (!zhangaiList.Contains(statictp))
                        {
                            zhangaiList.Add(statictp);
                            luzhangTp = statictp;
                        }
                        // The 15-second window starts at the first counted obstacle.
                        if(zhangaiList.Count == 1)
                        {
                            zhangaiTime = Time.time;
                        }
                        if (zhangaiList.Count == 3)
                        {
                            zhangaiList.Clear();
                            zhangaiTime = Time.time;
                            EventCenter.Broadcast(EGameEvent.eeGameEvent_Show_UI_3zhangai);
                        }
                    }
                }
            }
            // If the third obstacle doesn't come within 15 s of the first, counting starts over.
            if(Time.time - zhangaiTime > 15f)
            {
                if(zhangaiList.Count != 0)
                {
                    zhangaiList.Clear();
                    zhangaiTime = Time.time;
                }
            }
        }

        if (GameDta.Instance.IsStart)
        {
            // Example with dimianCurrentZ 100: once the hero is more than 70 past the start, a
            // line loads at start + 100, the digits '1','0','0' load at x 1.9, 2.3 and 2.7, and
            // 'm' loads at x 3.2, all 0.5 before the line; the counter then becomes 200.
            if (hero.spacial.worldPosi.z - GameDta.Instance.heroStartPos.z > dimianCurrentZ - 30)
            {
                Vector3 v3 = GameDta.Instance.heroStartPos + new Vector3(0, 0.05f, dimianCurrentZ);
                ResLoad.Instance.LoadAssetBundle(GameConfig.Instance.dimian_Xian_Path, OnDimianLoadOK, v3);

                // Each character of the number is appended to the path to pick its digit prefab.
                string dimianZText = dimianCurrentZ + "";
                for (int i = 0; i < dimianZText.Length; i++)
                {
                    v3 = GameDta.Instance.heroStartPos + new Vector3(i * 0.4f + 1.9f, 0.05f, dimianCurrentZ - 0.5f);
                    ResLoad.Instance.LoadAssetBundle(GameConfig.Instance.dimian_shuzi_Path + dimianZText[i], OnDimianLoadOK, v3);
                }
                v3 = GameDta.Instance.heroStartPos + new Vector3(3.2f, 0.05f, dimianCurrentZ - 0.5f);
                ResLoad.Instance.LoadAssetBundle(GameConfig.Instance.dimian_shuzi_M_Path, OnDimianLoadOK, v3);

                //距离提示人
                SpriteData spriteData = GetDaojuData(0, 3, 1);
                // A hint character (item 3, left lane, x -2) is moved level with the marker digits
                // and turned toward the hero.
                Vector3 pos = spriteData.SpritePos;
                pos.z = v3.z;
                spriteData.SpritePos = pos;
                TPlayer tp = SpriteFactory.CreateSprite<TPlayer>(spriteData, spriteData.Type.ToString());
                tp.FaceTo(hero.spacial.worldPosi - tp.spacial.worldPosi);
                dimianCurrentZ += 100;
            }
        }

    }
   /// <summary>
   /// 加载场景
   /// </summary>
   /// <param name="path"></param>
   /// <param name="info"></param>
    public void LoadScene(string path, LoadInfo info)
    {
        // Loads asynchronously, passing info through as the callback parameter.
        ResLoad.Instance.LoadAssetBundle(path, OnLoadOK, info);
    }
    /// <summary>
    /// Parents the segment under the scenes container at z = 30 × slot and names it suffix_slot,
    /// e.g. '2_3' at z 90.
    /// </summary>
    private void OnLoadOK(string path, UnityEngine.Object obj, object paramter)
    {
        LoadInfo info = paramter as LoadInfo;
        GameObject _object = obj as GameObject;
        GameUtils.SetParent(_object.transform, GameInstance.Instance.ScenesContainer.transform);
        _object.transform.localPosition = new Vector3(0, 0, loadOffsetZ * info.count);
        _object.name = info.pathId + "_" + info.count;
        _object.SetActive(true);
        sceneInfo sI = new sceneInfo();
        sI.go = _object;
        sI.path = path;
        sceneGoList.Add(sI);
        // This count is only ever increased, so the ready state fires once, when the fifth load
        // completes, whatever the completion order.
        loadSceneCallBackCount++;
        if (loadSceneCallBackCount == initSceneCount)
        {
            GameDta.Instance.sceneInitOk = true;


            // Passes true to the loading event while IsLoadingOk is still false.
            EventCenter.Broadcast<bool>(EGameEvent.eeGameEvent_Show_Loading, GameDta.Instance.IsLoadingOk() == false);
        }
    }
    /// <summary>
    /// Ground line, digit and 'm' objects, destroyed by ClearDimianXian.
    /// </summary>
    List<GameObject> listDimianGo = new List<GameObject>();
    /// <summary>
    /// Distance from the start of the next ground marker; grows by 100 per marker.
    /// </summary>
    int dimianCurrentZ = 100;
    /// <summary>
    /// The parameter is the position computed in Update, applied as a local position under the
    /// scenes container.
    /// </summary>
    private void OnDimianLoadOK(string path, UnityEngine.Object obj, object paramter)
    {
        Vector3 pos = (Vector3)paramter;
        GameObject _object = obj as GameObject;
        GameUtils.SetParent(_object.transform, GameInstance.Instance.ScenesContainer.transform);
        _object.transform.localPosition = pos;
        listDimianGo.Add(_object);
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    void CreateDaoju()
    {
        // Each row string is 'GroupId_Weight' for the left, middle and right lanes; the list index
        // becomes the lane (0, 1, 2).
        List<string[]> itemGroupIdList = new List<string[]>();
        itemGroupIdList.Add(proplevelJsonData.LeftItemGroup.Split('_'));
        itemGroupIdList.Add(proplevelJsonData.MidItemGroup.Split('_'));
        itemGroupIdList.Add(proplevelJsonData.RightItemGroup.Split('_'));

        int totalGropeIdWeight = 0;
        //GroupId_Weight
        for (int i = 0; i < itemGroupIdList.Count; i++)
        {
            totalGropeIdWeight += int.Parse(itemGroupIdList[i][1]);
        }
        float format_offsetz = 0;
        // With zero total weight, every lane whose group id isn't 0 spawns, and itemOffsetZ grows
        // by the largest returned Distance.
        if (totalGropeIdWeight == 0)
        {
            for (int i = 0; i < itemGroupIdList.Count; i++)
            {
                if (int.Parse(itemGroupIdList[i][0]) != 0)
                {
                    float tempOffsetz = loadTplayer(i, int.Parse(itemGroupIdList[i][0]));
                    if(tempOffsetz > format_offsetz)
                    {
                        format_offsetz = tempOffsetz;
                    }
                }
            }
        }
        else
        {
            // Otherwise one lane is picked by cumulative weight. Example: weights 2, 0, 3 give a
            // total of 5; a roll of 0–1 picks left and 2–4 picks right, while the middle is never
            // chosen.
            int weight = UnityEngine.Random.Range(0, totalGropeIdWeight);
            int temptotalGropeId = 0;
            for (int i = 0; i < itemGroupIdList.Count; i++)
            {
                temptotalGropeId += int.Parse(itemGroupIdList[i][1]);
                if (weight < temptotalGropeId)
                {
                    float tempOffsetz = loadTplayer(i, int.Parse(itemGroupIdList[i][0]));
                    if (tempOffsetz > format_offsetz)
                    {
                        format_offsetz = tempOffsetz;
                    }
                    break;
                }
            }
        }
        

        // Update's spawn check includes itemOffsetZ, so this moves the next spawn point forward.
        itemOffsetZ += format_offsetz;
    }

    /// <summary>
    /// Picks one item from the group's comma-separated 'ItemId_Weight' list with the same
    /// cumulative roll. It spawns the item in the given lane and returns the item's Distance; it
    /// returns 0 if the group id isn't in the config.
    /// </summary>
    float loadTplayer(int weizhi, int _groupId)
    {
       
        //ItemId_Weight
        GroupJsonData groupJsonData = JsonNetManager.Instance.GetJson<GroupJsonData>(_groupId);
        if(groupJsonData == null)
        {
            Debug.LogError("配置错误_groupId" + _groupId);
            return 0;
        }
        string[] itemIdWeights = groupJsonData.ItemID_Weight.Split(',');
        List<string[]> itemIdWeightList = new List<string[]>();
        for (int i = 0; i < itemIdWeights.Length; i++)
        {
            itemIdWeightList.Add(itemIdWeights[i].Split('_'));
        }

        int totalItemIdWeight = 0;
        for (int i = 0; i < itemIdWeightList.Count; i++)
        {
            totalItemIdWeight += int.Parse(itemIdWeightList[i][1]);
        }
        int weight = UnityEngine.Random.Range(0, totalItemIdWeight);
        int temptotalItemId = 0;
        int format_itemId = 0;
        for (int i = 0; i < itemIdWeightList.Count; i++)
        {
            temptotalItemId += int.Parse(itemIdWeightList[i][1]);
            if (weight < temptotalItemId)
            {
                format_itemId = int.Parse(itemIdWeightList[i][0]);
                break;
            }
        }
        ItemJsonData json = JsonNetManager.Instance.GetJson<ItemJsonData>(format_itemId);
        // Item 4 (banknote) spawns five sprites at offsets 1 to 5 past the row z instead of one
        // jittered sprite.
        if (format_itemId == 4)
            {
            for (int i = 1; i <= 5; i++)
            {
                SpriteData spriteData = GetDaojuData(weizhi, format_itemId, i);
                TPlayer chaopiaoTp = SpriteFactory.CreateSprite<TPlayer>(spriteData, spriteData.Type.ToString());
                chaopiaoTp.OnResLoadOverCallBack(loadCallBack, chaopiaoTp);
                taList.Add(chaopiaoTp);
                // Banknotes spawned on row 1 during step shuaguai_3 advance the tutorial to
                // duobi_zhangai_4.
                if(GameDta.Instance.xinshouYindaoEnum == XinshouYindaoEnum.shuaguai_3)
                {
                    if (proplevelJsonData.id == "1")
                    {
                        Debug.LogError("障碍提示");
                        GameDta.Instance.xinshouYindaoEnum = XinshouYindaoEnum.duobi_zhangai_4;
                    }
                }
            }
        }
        else
        {
            // Count 0 gives a random z offset in [-1.5, 1.5].
            SpriteData spriteData = GetDaojuData(weizhi, format_itemId, 0);
            TPlayer tp = SpriteFactory.CreateSprite<TPlayer>(spriteData, spriteData.Type.ToString());
            tp.OnResLoadOverCallBack(loadCallBack, tp);
            taList.Add(tp);
        }
        return json.Distance;
    }

    /// <summary>
    /// Runs after a sprite's resources load. The car and dog show a child marker, and the hint
    /// character starts its force and facing callbacks.
    /// </summary>
    void loadCallBack(object parameter)
    {
        TPlayer tp = parameter as TPlayer;
        if(tp != null && tp.Data.Type == SpriteType.che)
        {
            Transform t = GameUtils.FindChildByName(tp.SpriteTran, "car_jiantou");
            if (t != null)
            {
                t.gameObject.SetActive(true);
            }
        }
        else if (tp != null && tp.Data.Type == SpriteType.tunvlang)
        {
            // Both callbacks reschedule themselves until the sprite or hero loses its Data.
            Tick.AddCallback<TPlayer>(AddLi, tp, JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanForceTimeInterval.Trim()).Value);
            Tick.AddCallback<TPlayer>(FaceToHero, tp, 0.01f);
        }
        else if (tp != null && tp.Data.Type == SpriteType.gou)
        {
            Transform t = GameUtils.FindChildByName(tp.SpriteTran, "dog_pai");
            if (t != null)
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// While the hint character is between 0 and womanDistance ahead of the hero, applies
    /// womanMaxForce, negated when its x is greater than the hero's.
    /// </summary>
    void AddLi(TPlayer tp)
    {
        if (tp != null && tp.Data != null && hero != null && hero.Data != null )
        {
            if (tp.spacial.worldPosi.z - hero.spacial.worldPosi.z < JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanDistance.Trim()).Value)
            {
                if (tp.spacial.worldPosi.z - hero.spacial.worldPosi.z > 0)
                {
                    if (tp.spacial.worldPosi.x > hero.spacial.worldPosi.x)
                    {
                        PhysicalController.Instance.AddForce(-JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanMaxForce.Trim()).Value);
                    }
                    else
                    {
                        PhysicalController.Instance.AddForce(JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanMaxForce.Trim()).Value);
                    }

                    float MaxForce = JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanMaxForce.Trim()).Value;
                    float Distance = JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanDistance.Trim()).Value;
                    float DistanceBit = Distance - (tp.spacial.worldPosi.z - hero.spacial.worldPosi.z);
                    float bilivalue = (DistanceBit / Distance * MaxForce);

                }
            }
            // Rescheduled even when out of range, so checks continue for as long as both sprites
            // have Data.
            Tick.AddCallback<TPlayer>(AddLi, tp, JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.womanForceTimeInterval.Trim()).Value);
        }
    }
    /// <summary>
    /// Turns the sprite toward the hero every 0.1 s until either loses its Data.
    /// </summary>
    void FaceToHero(TPlayer tp)
    {
        if (tp != null && tp.Data != null && hero != null && hero.Data != null)
        {
            tp.FaceTo(hero.spacial.worldPosi - tp.spacial.worldPosi);
            Tick.AddCallback<TPlayer>(FaceToHero, tp, 0.1f);
        }
    }


    /// <summary>
    /// Row id at which a random row group is chosen; starts from the ProplevelRandomId config
    /// value, then becomes each chosen group's end id.
    /// </summary>
    float proplevelRandomId;

    /// <summary>
    /// Null until the first group is picked; once set, rows accumulate Distance and
    /// SetProplevelJsonDataId does nothing.
    /// </summary>
    RandomProplevelGuoupJsonData randomProplevelGuoupJsonData;

    /// <summary>
    /// Spawns 50 banknotes from z zz, re-rolling the lane every 10. With integer division, z = zz +
    /// i + i/5 leaves an extra unit after each five: i 0–4 at zz to zz+4, i 5 at zz+6, i 10 at
    /// zz+12.
    /// </summary>
    public void ShuaQian(float zz)
    {
        int weizhi = 0;
        for (int i = 0; i < 50; i++)
        {
            if (i % 10 == 0)
            {
                weizhi = UnityEngine.Random.Range(0, 3);

            }
            
            SpriteData spriteData = GetDaojuData(weizhi, 4, i);
            Vector3 pos = spriteData.SpritePos;
            pos.z = zz + i + i / 5;
            spriteData.SpritePos = pos;


            TPlayer chaopiaoTp = SpriteFactory.CreateSprite<TPlayer>(spriteData, spriteData.Type.ToString());
            chaopiaoTp.OnResLoadOverCallBack(loadCallBack, chaopiaoTp);
            taList.Add(chaopiaoTp);
        }
    }
    /// <summary>
    /// 获取道具信息
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    SpriteData GetDaojuData(int weizhi, int itemId, int count)
    {
        // Fills a pooled SpriteData with type, prefab path and position. Lane x offsets vary per
        // item: the warning line maps left to +3 and right to -3, the car sits at x 0 in every
        // lane, and a lane outside 0–2 leaves x at 0.
        SpriteData spriteData = ScriptPool<SpriteData>.GetIdleObject();

        spriteData.spriteId = GameDta.Instance.spriteId;

        // Needs proplevelJsonData set; each prop records the row it came from.
        spriteData.ProplevelJsonDataId = proplevelJsonData.id;
        //weizhi  0左 1中 2右
        float positionX = 0;
        if (itemId == 1)//路障
        {
            spriteData.Type = SpriteType.luzhang;
            spriteData.AvatarPath = GameConfig.Instance.LuzhangPath;
            if (weizhi == 0)
            {
                positionX = -0.8f;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = 0.8f;
            }
        }
        else if (itemId == 2)//警戒线
        {
            spriteData.Type = SpriteType.jingjiexian;
            spriteData.AvatarPath = GameConfig.Instance.JingjiexianPath;

            if (weizhi == 0)
            {
                positionX = 3;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = -3;
            }
        }
        else if (itemId == 3)//提示人
        {
            spriteData.Type = SpriteType.tunvlang;
            spriteData.AvatarPath = GameConfig.Instance.tunvlangPath;
            if (weizhi == 0)
            {
                positionX = -2;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = 2;
            }
        }
        else if (itemId == 4)//钞票
        {
            spriteData.Type = SpriteType.chaopiao;
            spriteData.AvatarPath = GameConfig.Instance.chaopiaoPath;
            if (weizhi == 0)
            {
                positionX = -0.7f;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = 0.7f;
            }
        }
        else if (itemId == 5)//玩偶
        {
            spriteData.Type = SpriteType.jiejiuyao;
            spriteData.AvatarPath = GameConfig.Instance.jiejiaoyaoPath;
            if (weizhi == 0)
            {
                positionX = -1.65f;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = -0.2f;
            }
        }
        else if (itemId == 6)//车
        {
            spriteData.Type = SpriteType.che;
            spriteData.AvatarPath = GameConfig.Instance.chePath;
            if (weizhi == 0)
            {
                positionX = 0f;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = 0f;
            }
        }
        else if (itemId == 7)//狗
        {
            spriteData.Type = SpriteType.gou;
            spriteData.AvatarPath = GameConfig.Instance.gouPath;
            if (weizhi == 0)
            {
                positionX = -2;
            }
            else if (weizhi == 1)
            {
                positionX = 2;
            }
            else if (weizhi == 2)
            {
                positionX = 2;
            }
        }
        else if (itemId ==8)
        {
            spriteData.Type = SpriteType.luzhang2;
            spriteData.AvatarPath = GameConfig.Instance.Luzhang2Path;
            if (weizhi == 0)
            {
                positionX = -0.8f;
            }
            else if (weizhi == 1)
            {
                positionX = 0;
            }
            else if (weizhi == 2)
            {
                positionX = 0.8f;
            }

        }
        // z = row Distance + start z + itemOffsetZ + offset, where a non-zero count replaces the
        // jitter. Example: 50 + 0 + 5 + 3 = 58.
        float itemOffsetz = UnityEngine.Random.Range(-1.5f, 1.5f);
        if (count != 0)
        {
            itemOffsetz = count;
        }
        spriteData.SpritePos = new Vector3(positionX, 0, proplevelJsonDataDistance + GameDta.Instance.heroStartPos.z + itemOffsetZ + itemOffsetz);

        return spriteData;
    }

    /// <summary>
    /// 清空场景
    /// </summary>
    public void Clear()
    {
        // With a null argument, ClearSprite removes every tracked prop.
        ClearSprite(null);
        ClearDimianXian();
    }

    void ClearDimianXian()
    {
        // Destroys every ground marker object, then empties the list.
        for (int i = 0; i < listDimianGo.Count; i++)
        {
            if(listDimianGo != null)
            {
                UnityEngine.Object.Destroy(listDimianGo[i]);
            }
        }
        listDimianGo.Clear();
    }

    /// <summary>
    /// 清空物件
    /// </summary>
    public void ClearSprite(TActor ta)
    {
        // Destroys every tracked prop except the one sharing ta's spriteId; entries without Data
        // stay in the list. The i-- after RemoveAt stops the next entry being skipped.
        for (int i = 0; i < taList.Count; i++)
        {
            if(ta != null && taList[i].Data != null && ta.Data != null && ta.Data.spriteId == taList[i].Data.spriteId)
            {
                continue;
            }
            if (taList[i] != null && taList[i].Data != null)
            {
                SpritesManager3D.Instance.DestroySprite(taList[i].Data.spriteId);
                taList.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// 撞翻删除
    /// </summary>
    public void shanchuHoumianTa()
    {
        for (int i = 0; i < taList.Count; i++)
        {
            if (taList[i] != null && taList[i].Data != null)
            {
                // Removes props more than 20 units behind the hero.
                if(hero.spacial.worldPosi.z - taList[i].spacial.worldPosi.z > 20)
                {
                    SpritesManager3D.Instance.DestroySprite(taList[i].Data.spriteId);
                    taList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// 撞翻障碍物
    /// </summary>
    public void ClearZhangai()
    {
        // Destroys luzhang and luzhang2 obstacles within 20 units of the hero on either side;
        // other props stay.
        for (int i = 0; i < taList.Count; i++)
        {
            if (taList[i] != null && taList[i].Data != null)
            {
                if (taList[i].Data.Type == SpriteType.luzhang || taList[i].Data.Type == SpriteType.luzhang2)
                {
                    if (Mathf.Abs(hero.spacial.worldPosi.z - taList[i].spacial.worldPosi.z) < 20)
                    {
                        SpritesManager3D.Instance.DestroySprite(taList[i].Data.spriteId);
                        taList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Last obstacle added to zhangaiList; it can't be counted again until another replaces it.
    /// </summary>
    TPlayer luzhangTp;

    /// <summary>
    /// Start time of the current obstacle window.
    /// </summary>
    float zhangaiTime;

    /// <summary>
    /// Time of the last hint scan; limits scans to every 0.5 s.
    /// </summary>
    float xinshouYindaoTishiTime;
}

/// <summary>
/// Per-load data: pathId is the segment prefab suffix and count the slot that sets z (30 × count).
/// </summary>
public class LoadInfo
{
    public int pathId;
    public int count;
}
