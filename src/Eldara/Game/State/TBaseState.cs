/*
 * Poolable base for concrete states. It stores the state ID and ties Exit to Clear so each
 * subclass resets its data when left. It also offers animation helpers and decides whether an idle
 * sprite has waited long enough to be recycled.
 */
using System;
using Eldara.Game.Sprite;

using UnityEngine;

namespace Eldara.Game.State
{
    /// <summary>
    /// TBaseState 简单状态 无退出逻辑
    /// S_State 进入退出分离状态 但不支持FSM处理
    /// </summary>
    public class TBaseState : GStateV3, IScriptPool
    {
        public TBaseState( int p_id):base()
        {
            this.ID = p_id;
        }

        /// <summary>
        /// 是否处于闲置状态中（静止不动或战斗IDLE）
        /// </summary>
        public bool IsIdle { get; set; }

        #region IStateMachine

        /// <summary>
        /// 状态机进入前的初始化
        /// </summary>
        /// <param name="objs">参数可自由定义</param>
        /// <returns></returns>
        public virtual bool Init(object[] objs)
        {
            return true;
        }

        /// <summary>
        /// 状态机进入前的清理
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// 状态机回收至对象池中
        /// </summary>
        public virtual void RecoveryScriptPool()
        {
        }
        #endregion

        /*
         * 状态退出执行，如果有需要继承的状态，可以直接重写
         */
        public override void Exit(int nextStateID, object exit_info = null)
        {
            // Subclasses that override Exit call base.Exit last, so Clear resets their data and
            // returns their pooled parameters.
            this.Clear();
        }


        public void SetMoveAction(string anim_name, int anim_value)
        {
            // Skips a missing sprite, an empty name and non-positive values; a null name is not
            // caught by the empty-string comparison.
            if (this.sprite == null || anim_name == string.Empty || anim_value <= 0)
            {
                return;
            }
    
            SpriteActionManager.instance.ActionActivity(this.sprite, anim_name, anim_value, true, true);
        }

  
        public void SetMoveAction(string anim_name, int anim_value, bool is_stand)
        {
            if (this.sprite == null || anim_name == string.Empty || anim_value <= 0)
            {
                return;
            }

            this.SetMoveAction(anim_name, anim_value);
        }
      


        /// <summary>
        ///  进入Idle（脱战state）的时间
        /// </summary>
        public DateTime idleStartTime { get; set; }
        /// <summary>
        /// 精灵最终回收节点的时间间隔控制
        /// </summary>
        public float recoveryTimeMargin { get; set; }
        /// <summary>
        /// Only idle states qualify, and a margin of 0 is replaced by 100 seconds on the first
        /// check. For example, a state idle for 120 s with margin 0 returns true. The check uses
        /// wall-clock DateTime.Now, so idleStartTime must be set when idling begins.
        /// </summary>
        public bool IsCanRecovery()
        {
            if (IsIdle)
            {
                double idleSeconds = (DateTime.Now - idleStartTime).TotalSeconds;
                if (recoveryTimeMargin == 0)
                {
                    recoveryTimeMargin = 100f;
                }
                return idleSeconds > recoveryTimeMargin;
            }

            return false;
        }
    }
}
