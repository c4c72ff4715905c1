/*
 * Shared declarations for the game: generic Action, Func and Callback delegates, a cache
 * interface, event, sprite layer, sprite type and tutorial-step enums, tag strings, a leaderboard
 * id constant, an id interface for JSON data, and plain structs and enums holding ad-unit
 * settings.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System;

/// <summary>
/// Code in the global namespace resolves a bare Action to these types, even with using System
/// present, because a namespace's own members are looked up before its using directives. Merge's
/// callback parameter is this Action.
/// </summary>
public delegate void Action();
public delegate void Action<T>(T obj);
public delegate void Action<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
public delegate void Action<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

/// <summary>
/// The same lookup rule makes Func here take precedence over System.Func in global-namespace code.
/// </summary>
public delegate TResult Func<TResult>();
public delegate TResult Func<T, TResult>(T arg1);
public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);

/// <summary>
/// Callback overloads differ only in type-parameter count, from none to four arguments.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

public interface ICache
{
    bool isStrong { get; }
    string key { get; }
    void Destroy();
}
#region GameEvent
/// <summary>
/// Members from eeGameEvent_Show_XinshouYindao onward have no initializer, so each is one more than
/// the one before: eeGameEvent_Show_XinshouYindao is 8 and eeGameEvent_SDK_GET_ACHV is 14.
/// </summary>
public enum EGameEvent
{
    //服务器相关
    eGameEvent_None = 1,
    eGameEvent_HeroMove = 2,
    eeGameEvent_HeroDie = 3,
    //游戏局内相关
    eeGameEvent_EveryGameJinbiUpdate = 4,
    eeGameEvent_EveryGameDrunkUpdate = 5,
    eeGameEvent_Show_Loading = 6,

    eeGameEvent_MainUI_Init = 7,
    eeGameEvent_Show_XinshouYindao,
    eeGameEvent_Show_XinshouYindao_zhangai,
    eeGameEvent_Show_UI_3zhangai,

    eeGameEvent_IAP_PURCHASE,
    eeGameEvent_IAP_RESTORE,
    eeGameEvent_SDK_REPORT_SCORE,
    eeGameEvent_SDK_GET_ACHV,
}
#endregion
#region SpritSortLayer
/// <summary>
/// Values run from 0 to 30 with gaps such as 3, 6, 7, 19, 26 and 27; casting one of those ints
/// gives a value with no name.
/// </summary>
public enum SpriteLayerEnum
{
    Default = 0,
    TransParentFX = 1,
    Ignore_Raycast = 2,

    Warter = 4,
    UI = 5,

    Sprite = 8,
    Effect = 9,
    UI3D = 10,
    CollisionNoProjector = 11,
    Terrain=12,
    Ground=13,
    AreaTrigger=14,
    Collision=15,
    Standable=16,
    CameraCollision=17,
    HeroEffect=18,
    STORY = 20,
    SUPER_BIG = 21,
    BIG = 22,
    MIDDLE = 23,
    SMALL = 24,
    CullingGroup = 25,

    Hero = 28,
    Boss = 29,
    Sound = 30,
}
public enum SpriteType
{
    role = 0,
    Hero = 1,
    photo = 2,
    luzhang = 3,
    chaopiao = 4,
    jiejiuyao = 5,
    jingjiexian = 6,
    che = 7,
    tunvlang = 8,
    gou = 9,
    luzhang2 = 10,
}

public enum SpriteTypeEnum
{
    Hero = 0,
    Player = 1,
    Collision = 2,
    Jinbi = 3,
}
/// <summary>
/// A struct of string constants rather than an enum, so each value can be used directly wherever a
/// tag string is expected.
/// </summary>
public struct TagEnum
{
    public const string Untagged = "Untagged";
    public const string Player = "Player";
    public const string Collision = "Collision";
}
#endregion
#region 新首引导

/// <summary>
/// The first five members take 0 to 4 by position, which matches their suffixes, and wancheng is
/// set to 5 explicitly.
/// </summary>
public enum XinshouYindaoEnum
{
    Default_0,
    OpenXinshouyindaoUi_1,
    Huaping_2,
    shuaguai_3,
    duobi_zhangai_4,
    wancheng = 5,

}
#endregion
#region Google 一些事件
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// R is constrained to Result, so onResult always receives something that exposes getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {

        void onResult(R result);
    }
}
#endregion
#region 通常用语的数据类型

/// <summary>
/// 消除平台定义
/// </summary>
public static class GPGSIds
{
    //测排行榜
    public const string leaderboard_score = "YOUR_LEADERBOARD_ID";//游戏排行榜
}
#endregion
#region JsonBaseData 通用Json接口
/// <summary>
/// Implementers must expose a string id with both get and set.
/// </summary>
public interface JsonBaseData
{
    string id { get; set; }
}
#endregion

[System.Serializable]
public enum MTGAdCategory
{
    MTGAD_CATEGORY_ALL = 0,
    MTGAD_CATEGORY_GAME = 1,
    MTGAD_CATEGORY_APP = 2
};

/// <summary>
/// These ad settings are value types with public fields, so assigning one copies all of its fields.
/// </summary>
public struct MTGInterstitialInfo
{
    public string adUnitId;     // 广告位Id
    public MTGAdCategory adCategory;    //广告品类
}

public struct MTGInterActiveInfo
{
    public string adUnitId;     // 广告位Id
}

public struct MTGInterstitialVideoInfo
{
    public string adUnitId;     // 广告位Id
}

public struct MTGOfferWallInfo
{
    public string adUnitId;     // 广告位Id
    public string userId;       // 回传给激励视频的保留字段
    public MTGOfferWallAlertTips alertTips;     // 自定义弹窗
    public MTGAdCategory adCategory;    //广告品类
}


/// <summary>
/// There is no member for 0, yet 0 is the enum's default, so a new MTGTemplate holds an unnamed
/// template type until templateType is set.
/// </summary>
public enum MTGAdTemplateType
{
    //伪知乎模板
    MTGAD_TEMPLATE_BIG_IMAGE = 2,
    //伪店铺模板
    MTGAD_TEMPLATE_ONLY_ICON = 3
};

[System.Serializable]
public struct MTGTemplate
{
    //模板类型
    public MTGAdTemplateType templateType;
    //返回广告数量
    public int adsNum;
};

public struct MTGNativeInfo
{
    public string adUnitId;     // 广告位Id
    public string fb_placement_id; // FB广告位Id,SDK接入facebook才需要传该参数
    public bool autoCacheImage;
    public MTGAdCategory adCategory;    //广告品类
    /// <summary>
    /// In a default-constructed MTGNativeInfo this array is null.
    /// </summary>
    public MTGTemplate[] supportedTemplate;    //模板选择
};

public struct MTGOfferWallAlertTips
{
    public string leftButtonTitle;          // 左侧按钮文案
    public string rightButtonTitle;         // 右侧正常按钮文案
    public string alertContent;             // 文本内容
};

/// <summary>
/// The values start at 1, so default(IronSourceBannerPosition) is 0, which names neither position.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
};
