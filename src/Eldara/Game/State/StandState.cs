/*
 * Idle state that records its entry time and resets its bookkeeping when left, because the base
 * Exit calls Clear.
 */
using UnityEngine;
using Eldara.Game.Sprite;


namespace Eldara.Game.State
{
    public class StandState : TBaseState
    {
        #region 数据
        private int nextAnimParam = 0;

        private float nextAnimLastTime = 0;

        public bool isLoadEffect = false;
        #endregion
        public float enterTime;
        public StandState()
            : base((int)EStateTypeV3.STAND)
        {
        }

        public override void Enter(object info = null)
        {
            if (this.sprite != null)
            {
                // Time.time is stored only when a sprite is bound; otherwise enterTime keeps its
                // previous value, which is zero after Clear.
                this.enterTime = Time.time;
            }
        }
        public override void Exit(int nextStateID, object exit_info = null)
        {
            base.Exit(nextStateID);
        }

        public override void Update()
        {
            if (this.sprite != null)
            {

            }
        }

        /// <summary>
        /// isLoadEffect is not reset here.
        /// </summary>
        public override void Clear()
        {
            this.nextAnimParam = 0;
            this.nextAnimLastTime = 0;
            this.enterTime = 0;
        }

        public override void RecoveryScriptPool()
        {

            ScriptPool<StandState>.RecoveryObject(this);
        }
    }
}
