/*
 * Drives two blend-tree float parameters of a TPlayer's anim toward a target Vector2, either at
 * once or by linear interpolation over a set time. UpdateActorMoveAnim picks the target from
 * GameConfig, and BaseAnimLerp records the start, the end and the parameter names. OnBaseAnimLerp,
 * registered with Tick.AddUpdate, advances the blend on each call until the time is used up. The
 * object is pooled: Init takes the TPlayer from objs[0], Clear resets the blend state, and
 * RecoveryScriptPool hands the object back to ScriptPool.
 */
using UnityEngine;
using Eldara;
using System;
using Eldara.Game.Sprite;

namespace Eldara.Game.GameInfo
{
    public class SpriteBaseAnim : BaseScriptPool
    {        
        private TPlayer sprite;

        private int blendtreeKey = -1;

        private Vector2 currBaseMode;
        private Vector2 startBaseMode;
        private Vector2 endBaseMode;

        string AnimParametersX = "BlendTreeX";
        string AnimParametersY = "BlendTreeX";
        private float baseLerpTime = 0; // 使用武器Lerp时间
        private float baseTotalTime = 0; // 使用武器Lerp总时间

        public override bool Init(object[] objs)
        {
            if (objs != null && objs.Length > 0)
            {
                sprite = (TPlayer)objs[0];
                return true;
            }

            return false;
        }
        /// <summary>
        /// 更换地面移动动作
        /// </summary>
        public void UpdateActorMoveAnim(int _blendtreeKey = 0, bool isForce = false, bool isForceSet = false)
        {
            // Init must have supplied a sprite, since sprite.Data is read without a null check;
            // keys other than GameConfig.LAND_MOVE are stored but change nothing.
            if (sprite.Data != null)
            {
                blendtreeKey = _blendtreeKey;
                switch (blendtreeKey)
                {
                    case GameConfig.LAND_MOVE:
                        {
                            //运动BlendTree
                            BaseAnimLerp(GameConfig.LAND_MOVE_ANIM, "BlendTreeX", "BlendTreeY", GameConfig.USE_WEAPON_ANIM_LERP_TIME,isForce, isForceSet);
                        }
                        break;
                }
            }
        }

        #region BaseAnim, 基础行为动画切换
        private void BaseAnimLerp(Vector2 end, string _AnimParametersX, string _AnimParametersY, float time,bool isForce, bool isForceSet = false)
        {
            if (isForceSet)
            {
                // Cancels any running blend first, so a pending OnBaseAnimLerp cannot overwrite
                // the value set here.
                Tick.RemoveUpdate(OnBaseAnimLerp);
                currBaseMode.Set(end.x, end.y);
                AnimParametersX = _AnimParametersX;
                AnimParametersY = _AnimParametersY;

                if (sprite != null && sprite.anim != null)
                {
                    sprite.anim.SetFloat(AnimParametersX, currBaseMode.x);
                    sprite.anim.SetFloat(AnimParametersY, currBaseMode.y);
                }
            }
            else
            {
                // Without isForce, a request for the same target and parameter names is ignored,
                // so a blend already heading there keeps running.
                if (!isForce && currBaseMode.x == end.x && currBaseMode.y == end.y && AnimParametersX == _AnimParametersX && AnimParametersY == _AnimParametersY)
                    return;
                startBaseMode.Set(currBaseMode.x, currBaseMode.y);
                endBaseMode.Set(end.x, end.y);
                AnimParametersX = _AnimParametersX;
                AnimParametersY = _AnimParametersY;


                baseLerpTime = 0;
                baseTotalTime = time;
                // Applies the first step immediately; with a time of 0 or less no callback is
                // registered, so this is the only step.
                OnBaseAnimLerp();
                if (time > 0)
                {
                    // Removing before adding keeps a single registration when a new blend restarts
                    // a running one.
                    Tick.RemoveUpdate(OnBaseAnimLerp);
                    Tick.AddUpdate(OnBaseAnimLerp);
                }
            }
        }

        private void OnBaseAnimLerp()
        {
            baseLerpTime += Time.deltaTime;
            // Vector2.Lerp clamps t to 0..1: with a total of 0.2 and 0.05 s frames, t runs 0.25,
            // 0.5, 0.75, 1.0, and that last call lands on the end value and unregisters.
            currBaseMode = Vector2.Lerp(startBaseMode, endBaseMode, (baseLerpTime / baseTotalTime));
            if (sprite != null && sprite.anim != null)
            {
                sprite.anim.SetFloat(AnimParametersX, currBaseMode.x);
                sprite.anim.SetFloat(AnimParametersY, currBaseMode.y);
            }
            if (baseLerpTime >= baseTotalTime)
            {
                Tick.RemoveUpdate(OnBaseAnimLerp);
            }
        }

        public void SetMoveMode(Vector2 moveMode, bool removeLerp = true)
        {
            if (sprite != null && sprite.anim != null)
            {
            }
        }
        #endregion

        public override void Clear()
        {
            sprite = null;

            currBaseMode = Vector2.zero;
            startBaseMode = Vector2.zero;
            endBaseMode = Vector2.zero;

            baseLerpTime = 0;
            baseTotalTime = 0;

            blendtreeKey = -1;
            AnimParametersX = "BlendTreeX";
            AnimParametersY = "BlendTreeX";

        }

        public override void RecoveryScriptPool()
        {
            ScriptPool<SpriteBaseAnim>.RecoveryObject(this);
        }
    }
}
