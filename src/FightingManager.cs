/*
 * Handles the hero's collisions with sprites by dispatching on the target's SpriteType. luzhang,
 * luzhang2 and jingjiexian destroy the target and call Die(false) on the source, chaopiao adds
 * money, jiejiuyao lowers Drunk, and che and gou start timed phases. The che and gou phases share
 * speedTween, cheOffsetPosTween and the helper object cheCameraGo, and they register Update with
 * Tick so the camera, the che sprite and the gou sprite follow the hero. CheCallback and
 * GouCallback are handed to Tick with the car_time and gou_time config values; they tween speed
 * back to move_speed and the camera offset back to zero, then undo the phase. A che collision also
 * cancels any running gou phase.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Eldara.Game.Sprite;

/// <summary>
/// 骑车，狗
/// </summary>
public class FightingManager : Singleton<FightingManager>
{
    /// <summary>
    /// DOTween animates tweenJiejiuyao from 0 to 10 only to time the one-second display of the
    /// huifuyao effect, and jiejiuyaoTween holds that tween so a newer pickup can kill it.
    /// </summary>
    private float tweenJiejiuyao;
    private Tween jiejiuyaoTween;

    /// <summary>
    /// cheTa is the che sprite taken in the che branch. Update pins it to the hero's position while
    /// its Data is non-null, and CheCallback destroys it.
    /// </summary>
    private TPlayer cheTa;
    /// <summary>
    /// Offset added to the hero's position to place cheCameraGo. Both phases tween it to (0, 0,
    /// -4), and the callbacks tween it back to zero.
    /// </summary>
    private Vector3 cheOffsetPos = Vector3.zero;
    private Tween cheOffsetPosTween;
    /// <summary>
    /// 骑车速度
    /// </summary>
    private Tween speedTween;
    /// <summary>
    /// 骑车碰撞前的z位置
    /// </summary>
    private float cheStartZ;
    /// <summary>
    /// Empty GameObject that the camera targets during che and gou phases. It is created on first
    /// use and reused after that.
    /// </summary>
    private GameObject cheCameraGo;

    /// <summary>
    /// gouTa is the chasing gou sprite. Update repositions it, and a che collision sets it back to
    /// null.
    /// </summary>
    private TPlayer gouTa;
    public void CollisionFun(TPlayer SourceTa,TPlayer tragetTa)
    {
        Debug.Log("碰撞"+tragetTa.Data.Type);
        //碰到录像机
        if (tragetTa.Data.Type == SpriteType.luzhang|| tragetTa.Data.Type == SpriteType.luzhang2)
        {
            Singleton<SpritesManager3D>.instance.DestroySprite(tragetTa.Data.spriteId, true);
            SourceTa.Die(false);
        }
        //碰到警戒线
        else if (tragetTa.Data.Type == SpriteType.jingjiexian)
        {
            Singleton<SpritesManager3D>.instance.DestroySprite(tragetTa.Data.spriteId, true);
            SourceTa.Die(false);
        }
        //碰到钞票
        else if (tragetTa.Data.Type == SpriteType.chaopiao)
        {
            //获取到钞票
            int level = GameUtils.GetPlayerPrefsInt("moneyDengji");
            // A stored level of 0 is read as level 1, so the LevelJsonData lookup uses the key
            // "1".
            if(level == 0)
            {
                level = 1;
            }
            LevelJsonData configLevel = Singleton<JsonNetManager>.instance.GetJson<LevelJsonData>(level.ToString());
            // When no LevelJsonData exists for the level, the pickup is ignored entirely: no money
            // is added, no event is sent and the sprite is not destroyed.
            if (configLevel!=null)
            {
                // Both factors are truncated to int before multiplying. With money_plus_money 5
                // and MoneyUp 2 the total grows by 10, but 2.5 and 1.5 give 2 × 1 = 2.
                Singleton<GameDta>.instance.EveryGameChaopiao += (int)Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.money_plus_money.Trim()).Value*(int)configLevel.MoneyUp;
                EventCenter.Broadcast<TPlayer>(EGameEvent.eeGameEvent_EveryGameJinbiUpdate, tragetTa);
                Singleton<SpritesManager3D>.instance.DestroySprite(tragetTa.Data.spriteId, true);
                Transform aff_t = GameUtils.FindChildByName(SourceTa.SpriteTran, "renwuzhouweiwai_guang");
                if (aff_t != null)
                {
                    // Deactivating before activating makes an effect that is still active go
                    // through activation again.
                    aff_t.gameObject.SetActive(false);
                    aff_t.gameObject.SetActive(true);
                    Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_shiquJinbi);
                }
            }
            
        }
        //碰到解酒药
        else if (tragetTa.Data.Type == SpriteType.jiejiuyao)
        {
            Singleton<SpritesManager3D>.instance.DestroySprite(tragetTa.Data.spriteId, true);
            // Drunk goes down by the energyReduce config value, e.g. 3 − 5 = −2, which the next
            // step clamps to 0.
            Singleton<GameDta>.instance.Drunk -= Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.energyReduce.Trim()).Value;
            //当醉酒值还原为0时不掉血
            if (Singleton<GameDta>.instance.Drunk < 0)
            {
                Singleton<GameDta>.instance.Drunk = 0;
            }
            EventCenter.Broadcast(EGameEvent.eeGameEvent_EveryGameDrunkUpdate);
            Transform aff_t = GameUtils.FindChildByName(SourceTa.SpriteTran,"huifuyao");
            if (aff_t!=null)
            {
                aff_t.gameObject.SetActive(true);
                Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_chiXingjiuyao);
                //上一个aff还存在时
                if(jiejiuyaoTween!=null)
                {
                    // Killing the earlier tween stops its OnComplete from hiding the effect early,
                    // so the effect stays visible a full second after the latest pickup.
                    jiejiuyaoTween.Kill();
                }
                tweenJiejiuyao = 0;
                // The 0 to 10 tween over 1 second only serves as a timer; its OnComplete hides
                // aff_t.
                jiejiuyaoTween = DOTween.To(() =>tweenJiejiuyao, x => tweenJiejiuyao = x, 10, 1f)
                .SetEase(Ease.Linear)
                .OnComplete(() => {
                    aff_t.gameObject.SetActive(false);
                });
            }
        }
        //碰到车
        else if (tragetTa.Data.Type == SpriteType.che)
        {
            // The che body is untagged, item refresh is paused and GameDta.isChe is set.
            // PhysicalController.AddForce reads isChe to apply its ±35 degree limit.
            cheTa = tragetTa;
            cheTa.SetTag(cheTa.GoRoot.bodyCtrl.transform, "Untagged");
            SourceTa.GoRoot.YfRenderer.enabled = false;
            Singleton<SceneController>.instance.isRefreshItem = false;
            Singleton<GameDta>.instance.isChe = true;
            Singleton<SceneController>.instance.ClearSprite(cheTa);
            // The cube is reset upright and stopped, then restarted without a gravity reset, and
            // its gravity is turned off for the che phase. CheCallback repeats this sequence with
            // gravity turned back on.
            Singleton<PhysicalController>.instance.Clear(true);
            Singleton<PhysicalController>.instance.Start(false);
            Singleton<PhysicalController>.instance.ISRigidbodyZhongli(false);
            Transform aff_t = GameUtils.FindChildByName(cheTa.SpriteTran, "car_jiantou");
            if (aff_t!=null)
            {
                aff_t.gameObject.SetActive(false);
            }
            // The next proplevel id is the che's id plus one, e.g. "7" becomes "8".
            Singleton<SceneController>.instance.SetProplevelJsonDataId((int.Parse(tragetTa.Data.ProplevelJsonDataId)+1).ToString());
            //速度加快
            if (speedTween != null)
            {
                speedTween.Kill();
            }
            // Speed reaches car_speed linearly over 1 second. Any earlier speed tween, such as one
            // from a gou phase, is killed first so that two tweens never write speed at once.
            speedTween = DOTween.To(() =>Singleton<PlayerGameInfo>.instance.Data.speed, x => Singleton<PlayerGameInfo>.instance.Data.speed = x, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.car_speed.Trim()).Value, 1f)
               .SetEase(Ease.Linear);
            cheOffsetPos = Vector3.zero;
            if (cheOffsetPosTween != null)
            {
                cheOffsetPosTween.Kill();
            }
            // Moves the camera offset to 4 units behind the hero on z over 1 second; Update adds
            // this offset to the hero's position.
            cheOffsetPosTween = DOTween.To(() => cheOffsetPos, x => cheOffsetPos = x, new Vector3(0, 0,-4), 1f)
               .SetEase(Ease.Linear);
            // Removing before adding keeps a single registration of Update when a che or gou phase
            // is already running.
            Tick.RemoveUpdate(Update);
            Tick.AddUpdate(Update);
            // CheCallback ends the phase and is handed to Tick together with the car_time config
            // value.
            Tick.AddCallback(CheCallback, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.car_time.Trim()).Value);
            // The hero's z at the start is kept so that CheCallback can add the distance covered
            // to itemOffsetZ.
            cheStartZ = SourceTa.spacial.worldPosi.z;
            ShuaQian();
            // The hero is moved sideways onto the che's x, while its y and z are kept.
            Vector3 worldPosi = SourceTa.spacial.worldPosi;
            worldPosi.x = tragetTa.spacial.worldPosi.x;
            SourceTa.spacial.worldPosi = worldPosi;
            if(cheCameraGo == null)
            {
                cheCameraGo = new GameObject();
            }
            GameUtils.SetParent(cheCameraGo.transform, Singleton<GameInstance>.instance.ScenesRoot.transform);
            // The helper starts at the hero's position, and Update then keeps it there plus
            // cheOffsetPos.
            cheCameraGo.transform.position = SourceTa.SpriteTran.transform.position;
            Singleton<CameraController>.instance.SetTarget(cheCameraGo.transform);
            Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_cheBgm);
            // Ends any gou phase: its callback is unregistered and gouTa is cleared, so Update
            // stops moving the gou sprite.
            Tick.RemoveCallback(GouCallback);
            gouTa = null;
        }
        //碰到狗
        else if (tragetTa.Data.Type == SpriteType.gou)
        {
            Debug.LogError("狗");
            gouTa = tragetTa;
            gouTa.SetTag(gouTa.GoRoot.bodyCtrl.transform, "Untagged");
            if(speedTween!=null)
            {
                speedTween.Kill();
            }
            // In the gou phase, speed moves to gou_speed, and both this tween and the offset tween
            // take 0.5 seconds instead of 1.
            speedTween = DOTween.To(() => Singleton<PlayerGameInfo>.instance.Data.speed, x => Singleton<PlayerGameInfo>.instance.Data.speed = x, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.gou_speed.Trim()).Value, 0.5f)
               .SetEase(Ease.Linear);
            Tick.AddCallback(GouCallback, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.gou_time.Trim()).Value);
            Tick.RemoveUpdate(Update);
            Tick.AddUpdate(Update);
            cheOffsetPos = Vector3.zero;
            if (cheOffsetPosTween != null)
            {
                cheOffsetPosTween.Kill();
            }
            cheOffsetPosTween = DOTween.To(() => cheOffsetPos, x => cheOffsetPos = x, new Vector3(0, 0, -4), 0.5f)
               .SetEase(Ease.Linear);
            if (cheCameraGo == null)
            {
                cheCameraGo = new GameObject();
            }
            GameUtils.SetParent(cheCameraGo.transform, Singleton<GameInstance>.instance.ScenesRoot.transform);
            // Unlike the che branch, this branch does not place the helper; the next Update moves
            // it to the hero.
            Singleton<CameraController>.instance.SetTarget(cheCameraGo.transform);
            Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_gouzhuirenBgm);
            Transform aff_t = GameUtils.FindChildByName(gouTa.SpriteTran,"dog_pai");
            if(aff_t!=null)
            {
                aff_t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Passes a z 10 units ahead of the hero to SceneController.ShuaQian, and does nothing when the
    /// hero is missing or is not a THero.
    /// </summary>
    private void ShuaQian()
    {
        THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
        if (_hero != null)
        {
            Singleton<SceneController>.instance.ShuaQian(_hero.spacial.worldPosi.z + 10);
        }
    }

    /// <summary>
    /// Runs on each tick during che and gou phases, and moves nothing when the hero is not a THero.
    /// </summary>
    private void Update()
    {
        THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
        if(_hero != null)
        {
            // The camera target follows the hero plus the tweened offset, so the camera moves back
            // by up to 4 units on z.
            cheCameraGo.transform.position = _hero.SpriteTran.transform.position+ cheOffsetPos;
            if (cheTa != null && cheTa.Data != null)
            {
                cheTa.spacial.worldPosi = _hero.spacial.worldPosi;
            }
            if(gouTa!=null && gouTa.Data != null)
            {
                // The gou is moved only once the hero is more than 4 units ahead of it on z, and
                // it is then placed exactly 4 units behind the hero.
                if (_hero.spacial.worldPosi.z - gouTa.spacial.worldPosi.z > 4)
                {
                    Vector3 posi = _hero.spacial.worldPosi;
                    // Its x steps 0.05 toward 0 on each such move while it lies outside ±0.3: x =
                    // 0.5 becomes 0.45, x = −0.4 becomes −0.35, and x = 0.2 is kept.
                    if (Mathf.Abs(gouTa.spacial.worldPosi.x) >0.3f)
                    {
                        if (gouTa.spacial.worldPosi.x >0)
                        {
                            posi.x = gouTa.spacial.worldPosi.x-0.05f;
                        }
                        else
                        {
                            posi.x= gouTa.spacial.worldPosi.x + 0.05f;
                        }
                    }
                    else
                    {
                        posi.x = gouTa.spacial.worldPosi.x;
                    }
                    
                    gouTa.spacial.worldPosi = posi + new Vector3(0, 0, -4);
                    gouTa.anim.SetInteger("Base",1);
                }
            }
            
        }
    }

    /// <summary>
    /// 骑车回调
    /// </summary>
    private void CheCallback()
    {
        // Speed goes back to move_speed and the camera offset goes back to zero over 1 second. The
        // rest of the che phase is undone only when the offset tween finishes.
        if (speedTween != null)
        {
            speedTween.Kill();
        }
        speedTween = DOTween.To(() => Singleton<PlayerGameInfo>.instance.Data.speed, x => Singleton<PlayerGameInfo>.instance.Data.speed = x, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.move_speed.Trim()).Value, 1f)
                .SetEase(Ease.Linear);
        if (cheOffsetPosTween != null)
        {
            cheOffsetPosTween.Kill();
        }
        cheOffsetPosTween = DOTween.To(() => cheOffsetPos, x => cheOffsetPos = x, Vector3.zero, 1f)
               .SetEase(Ease.Linear).OnComplete(() => {
                   THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
                   if (_hero != null)
                   {
                       // The z distance covered during the phase is added to itemOffsetZ; for
                       // example, starting at 100 and ending at 250 adds 150.
                       Singleton<SceneController>.instance.itemOffsetZ += (_hero.spacial.worldPosi.z - cheStartZ);
                       _hero.GoRoot.YfRenderer.enabled = true;
                       Singleton<SpritesManager3D>.instance.DestroySprite(cheTa.Data.spriteId, true);//将自行车销毁
                       // Update is unregistered only here, after the offset has returned to zero.
                       Tick.RemoveUpdate(Update);
                       Singleton<SceneController>.instance.isRefreshItem = true;
                       Singleton<GameDta>.instance.isChe = false;
                       // Applies the same cube reset as at the che collision, but with gravity
                       // turned on again.
                       Singleton<PhysicalController>.instance.Clear(true);
                       Singleton<PhysicalController>.instance.Start(false);
                       Singleton<PhysicalController>.instance.ISRigidbodyZhongli(true);
                       Singleton<CameraController>.instance.SetTarget(_hero.SpriteTran);
                       Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_gameBgm);
                   }
               });
    }
    /// <summary>
    /// 狗追逐人回调
    /// </summary>
    private void GouCallback()
    {
        // Ends the gou phase over 0.5 seconds, and does nothing if the hero is missing.
        THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
        if (_hero != null)
        {
            if (speedTween != null)
            {
                speedTween.Kill();
            }
            cheOffsetPosTween = DOTween.To(() => cheOffsetPos, x => cheOffsetPos = x, Vector3.zero, 0.5f)
               .SetEase(Ease.Linear);
            speedTween = DOTween.To(() => Singleton<PlayerGameInfo>.instance.Data.speed, x => Singleton<PlayerGameInfo>.instance.Data.speed = x, Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.move_speed.Trim()).Value, 0.5f)
                .SetEase(Ease.Linear).OnComplete(() => {
                    // Update and the helper camera target stay active until the speed tween
                    // finishes, and then the camera goes back to following the hero.
                    Tick.RemoveUpdate(Update);
                    Singleton<CameraController>.instance.SetTarget(_hero.SpriteTran);
                });
            Singleton<AudioManager>.instance.PlayBgm(Singleton<GameConfig>.instance.audio_Path_gameBgm);
        }
    }
}
