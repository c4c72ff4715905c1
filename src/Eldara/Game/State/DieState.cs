/*
 * Death state for a player sprite. Entering sets the IsDie data flag, reapplies the death
 * animation setup and can play a stop animation. Leaving clears the flag and resets the state
 * through the base Exit, which returns the pooled entry parameters.
 */
using Eldara.Game.Sprite;
using UnityEngine;

namespace Eldara.Game.State
{
    public class DieState : TBaseState
    {
        /// <summary>
        /// Pooled options handed to Enter; Clear resets both flags to false before the object goes
        /// back to ScriptPool.
        /// </summary>
        public class EnterParams : BaseScriptPool
        {
            public bool is_stop_last=false;
            public bool is_force_die_anim = false;

            public override bool Init(object[] objs)
            {
                return true;
            }

            public void Init(bool is_stop_last,bool is_force_die_anim)
            {
                this.is_stop_last = is_stop_last;
                this.is_force_die_anim = is_force_die_anim;
            }

            public override void Clear()
            {
                this.is_stop_last = false;
                this.is_force_die_anim = false;
            }
            public override void RecoveryScriptPool()
            {
                ScriptPool<EnterParams>.RecoveryObject(this);
            }

        }
        
        private EnterParams ep;

        private int action_id = 0;
        private int effect_id = 0;
        private string material_add = null;
        private string material_replace = null;

        public DieState() : base((int)EStateTypeV3.DIE)
        {
        }

        public override void Enter(object info = null)
        {
            // This is a hard cast. Null info is allowed and just skips the stop animation, but any
            // other type throws InvalidCastException.
            this.ep = (EnterParams)info;
            this.sprite.Data.IsDie = true;
            ShowDieInfo(true);
        }

        public override void Exit(int nextStateID, object exit_info = null)
        {
            this.sprite.Data.IsDie = false;
            ShowDieInfo(false);
            // Must come last, because base.Exit calls Clear, which recycles ep and zeroes
            // action_id.
            base.Exit(nextStateID);
        }


        private void ShowDieInfo(bool enter)
        {


            if (enter)
            {
                this.ShowDieActionInfo(enter, this.action_id);
             }
            else
            {
                this.ShowDieActionInfo(enter, this.action_id);
            }
        }


        private void ShowDieActionInfo(bool enter, int action_id)
        {

            this.SetShowAnimInfo(enter, action_id);
        }

        private void SetShowAnimInfo(bool isPlay, int action_id)
        {
            if (this.sprite == null || this.sprite.anim == null)
            {
                return;
            }

            float blendTreeX = 0.5f;
            // Snaps the drifting blend value to exactly plus or minus 0.5 by its sign: 0.4999
            // becomes 0.5, -0.5003 becomes -0.5, and zero falls to -0.5.
            blendTreeX = this.sprite.anim.GetValueByFloat("BlendTreeX");//初始化为0.5， 会出现0.4999和0.5003之类的差异
            if (blendTreeX > 0)
            {
                this.sprite.anim.SetFloat("BlendTreeX", 0.5f,1);
            }
            else
            {
                this.sprite.anim.SetFloat("BlendTreeX", -0.5f,1);
            }


            // Runs on both enter and exit, so leaving the state still sets the Base layer value to
            // 10.
            SpriteActionManager.instance.SetAnimtionInfo(this.sprite, "Base", 10);

            if (isPlay)
            {
                // The extra PlayAnim is issued only on enter, and only when the caller passed
                // is_stop_last.
                if (ep != null && ep.is_stop_last)
                {
                    SpriteActionManager.instance.PlayAnim(this.sprite, 0, 0, 1.0f);
                }
            }
        }

        public override void Clear()
        {
            if (ep != null)
            {
                ep.RecoveryScriptPool();
                ep = null;
            }
            this.action_id = 0;
            this.effect_id = 0;
            this.material_add = null;
            this.material_replace = null;
        }

        public override void RecoveryScriptPool()
        {
            ScriptPool<DieState>.RecoveryObject(this);
        }
    }
}
