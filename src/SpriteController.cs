/*
 * Creates the hero and checks for failure each tick. Init removes CheckFailure from Tick before
 * adding it, so repeated calls leave one registration. CreateHero builds the hero only if none
 * exists. Once its resources load, OnAddModelTopInfo enables input, places the camera, sets speed
 * from config, sets heroInitOk and updates the loading screen.
 */
using System;
using UnityEngine;
using Eldara.Game.Sprite;

public class SpriteController : Singleton<SpriteController>
{
    public void Init()
    {
        Tick.RemoveUpdate(CheckFailure);
        Tick.AddUpdate(CheckFailure);
    }

    /// <summary>
    /// 创建英雄
    /// </summary>
    public void CreateHero()
    {
        if (PlayerGameInfo.Instance.Hero == null)
        {
            PlayerGameInfo.Instance.Data.AvatarPath = GameConfig.Instance.SpritePath;
            THero hero = SpriteFactory.CreateSprite<THero>(PlayerGameInfo.Instance.Data, SpriteType.Hero.ToString());
            hero.OnResLoadOverCallBack(OnAddModelTopInfo, hero);
        }
    }

    void OnAddModelTopInfo(object parameter)
    {
        if (parameter != null)
        {
            InputController.Instance.OnHandleInput(true);
            CameraController.Instance.SetStartPos();
            PlayerGameInfo.Instance.Data.speed = JsonNetManager.Instance.GetJson<ConfigConstJsonData>(ConfigConstKey.move_speed.Trim()).Value;
            EventCenter.Broadcast(EGameEvent.eeGameEvent_MainUI_Init);
            GameDta.Instance.heroInitOk = true;
            EventCenter.Broadcast<bool>(EGameEvent.eeGameEvent_Show_Loading, GameDta.Instance.IsLoadingOk() == false);
        }
    }
    /// <summary>
    /// For a living hero in car mode, this calls SetCheMaxEulerAnglesZ; otherwise a RotationRatio
    /// magnitude above 1 kills the hero.
    /// </summary>
    private void CheckFailure()
    {
        if (PlayerGameInfo.Instance.Hero != null && !PlayerGameInfo.Instance.Hero.Data.IsDie)
        {
            if (GameDta.Instance.isChe)
            {
                PhysicalController.Instance.SetCheMaxEulerAnglesZ();
            }
            else //进入负值状态时候死亡
            {
                if (Mathf.Abs(PhysicalController.Instance.RotationRatio()) > 1)
                {
                    PlayerGameInfo.Instance.Hero.Die(false, false);
                }
            }
            
        }
    }
}
