/*
 * Player-controlled hero actor: it assembles its components through SpriteFactory.AssemblyComp,
 * stands via its FSM, and forces the Hero layer onto its body once the model has loaded.
 */
using UnityEngine;
using Eldara;
using Eldara.Game.State;
using Object = System.Object;

namespace Eldara.Game.Sprite
{
    //--玩家自己
    public class THero : TPlayer
    {
        protected override void DoAssemblySpriteComps()
        {
            //--组装
            SpriteFactory.AssemblyComp(this);
        }

        public override void Startup()
        {
            base.Startup();
            this.OnSetMainTarget();
        }

        /// <summary>
        /// 角色初始化后，执行动画渲染层级，角色站立动画， 为控制角色状态
        /// </summary>
        private void OnSetMainTarget()
        {

        }

        public override void Stand(bool force = true)
        {
            base.Stand(force);
            if (this.Fsm != null)
            {
                // Switches the FSM to STAND, which is also what OnFSMEvent triggers when a state
                // completes.
                this.Fsm.SwitchState((int)EStateTypeV3.STAND);
            }
        }


        protected override void OnResLoadOver(string path, UnityEngine.Object obj, Object paramter)
        {
            base.OnResLoadOver(path, obj, paramter);
            // Runs after the base method even if that returned early, and replaces the Collision
            // or Sprite layer the base set.
            this.SetLayer(this.Tran, SpriteLayerEnum.Hero,children:true);
        }


        public override void tDispose(bool immediately)
        {
            base.tDispose(immediately);
        }
    }
}
