using System;
using UnityEngine;

public class GameConfig : Singleton<GameConfig>
{
    //Action
    public static Vector2 NO_WEAPON_ANIM = new Vector2(0f, 1f);
    public static Vector2 USE_WEAPON1_ANIM = new Vector2(-0.86f, -0.5f);
    public static Vector2 USE_WEAPON2_ANIM = new Vector2(0.86f, -0.5f);
    public static float USE_WEAPON_ANIM_LERP_TIME = 0f;
    //LAND_ACTION
    public static Vector2 LAND_STAND_ANIM = new Vector2(0f, 1f);
    public static Vector2 LAND_MOVE_ANIM = new Vector2(0f, 1f);
    //WATER_ACTION
    public static Vector2 WATER_STAND_ANIM = new Vector2(-0.86f, -0.5f);
    public static Vector2 WATER_MOVE_ANIM = new Vector2(-0.86f, -0.5f);
    //GLIDE_ACTION
    public static Vector2 GLIDE_STAND_ANIM = new Vector2(0.86f, -0.5f);
    public static Vector2 GLIDE_MOVE_ANIM = new Vector2(0.86f, -0.5f);
    //BODY
    public const int BODY_NO_WEAPON = 0;
    //LAND_STATE
    public const int LAND_STAND = 3;
    public const int LAND_MOVE = 4;
    //json路径
    public string configPath = "Config/";
    /// <summary>
    /// 物理参数
    /// </summary>
    public string physicalPath = "juese/wuli";
    /// <summary>
    /// /scene/scene0?index
    /// </summary>
    public string ScenePath = "Scene/Prefabs_scene/scenebig_0425_0";
    /// <summary>
    /// 路障模型
    /// </summary>
    public string LuzhangPath = "changjing_wujian/luzhang0425Go";

    public string Luzhang2Path = "changjing_wujian/SM_Prop_Cone_01Go";

    /// <summary>
    /// 警戒线
    /// </summary>
    public string JingjiexianPath = "changjing_wujian/jingjiexian2";
    /// <summary>
    /// 钞票
    /// </summary>
    public string chaopiaoPath = "changjing_wujian/money_shangxia_0418";
    /// <summary>
    /// 玩偶
    /// </summary>
    public string jiejiaoyaoPath = "changjing_wujian/jiaonangtexiao_0418";
    /// <summary>
    /// 车
    /// </summary>
    public string chePath = "changjing_wujian/car_yema";
    /// <summary>
    /// 提示女孩
    /// </summary>
    public string tunvlangPath = "juese/tunvlang_skin";
    /// <summary>
    /// 主角模型路径
    /// </summary>
    public string SpritePath = "juese/zuihan";
    /// <summary>
    /// 狗
    /// </summary>
    public string gouPath = "changjing_wujian/gou";
    /// <summary>
    /// 地面横线
    /// </summary>
    public string dimian_Xian_Path = "Ui/UiResources/shuzi_Prefabs/hengxian";
    /// <summary>
    /// 地面数字
    /// </summary>
    public string dimian_shuzi_Path = "Ui/UiResources/shuzi_Prefabs/";

    public string dimian_shuzi_M_Path = "Ui/UiResources/shuzi_Prefabs/m";
    /// <summary>
    /// 按钮点击音效
    /// </summary>
    public string anniuDianji = "Audio/anniuDianji";
    /// <summary>
    /// 拾取金币
    /// </summary>
    public string audio_Path_shiquJinbi = "Audio/shiquJinbi";
    /// <summary>
    /// 吃行进
    /// </summary>
    public string audio_Path_chiXingjiuyao = "Audio/chiXingjiuyao";
    /// <summary>
    /// 能力
    /// </summary>
    public string audio_Path_nengliShengji = "Audio/nengliShengji";
    /// <summary>
    /// 背景音乐gameBgm
    /// </summary>
    public string audio_Path_gameBgm = "Audio/gameBgm";
    /// <summary>
    /// 主城背景音乐
    /// </summary>
    public string audio_Path_mainUiBgm = "Audio/mainUiBgm";
    /// <summary>
    /// 追逐音乐
    /// </summary>
    public string audio_Path_gouzhuirenBgm = "Audio/gouzhuiren";
    /// <summary>
    /// 车商音乐
    /// </summary>
    public string audio_Path_cheBgm = "Audio/qiche";
    /// <summary>
    /// 摔到
    /// </summary>
    public string audio_Path_shuaidao = "Audio/shuaidao";
    /// <summary>
    /// 喝酒
    /// </summary>
    public string audio_Path_hejiu = "Audio/hejiu";
    /// <summary>
    /// 走路
    /// </summary>
    public string audio_Path_zoulu = "Audio/zoulu";
    /// <summary>
    /// 碰撞警戒线
    /// </summary>
    public string audio_Path_perfect = "Audio/perfect";
    public int frameRate = 30;

    public void Init()
    {
        //不休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = frameRate;
        Application.runInBackground = true;
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = false;
    }
}
