/*
 * Starts the game in two stages. Init asks JsonController to load the config data. When its
 * callback fires, it sets up language, sprites and the hero, the camera, the scene, input and
 * physics in that order, then plays the main-menu background music.
 */
using UnityEngine;

public class GameController : Singleton<GameController>
{

    public void Init()
    {
        JsonController.Instance.Init(JosnLoadCallback);
    }
    /// <summary>
    /// json加载完成回调
    /// </summary>
    void JosnLoadCallback()
    {
        ///初始化语言
        LanguageManager.Instance.Init();

        //创建精灵管理
        SpriteController.Instance.Init();
        //创建英雄
        SpriteController.Instance.CreateHero();
        //摄像机控制器
        CameraController.Instance.Init();
        //生成场景
        //生成道具
        SceneController.Instance.Init();
        //输入控制
        InputController.Instance.Init();
        //物理控制器
        PhysicalController.Instance.Init();

        AudioManager.Instance.PlayBgm(GameConfig.Instance.audio_Path_mainUiBgm);
    }

}
