/*
 * Base for states run by FSM3D. The machine calls Initialize and OnRegister once at registration,
 * then Enter, then Update on each tick while the state is current, then Exit.
 */
using Eldara.Game.Sprite;

namespace Eldara.Game.State
{
    public abstract class GStateV3
    {
        public int ID; //状态ID
        protected FSM3D fsm;  //引用到FSM :方便调用SwitchState跳转状态
        protected TActor actor;
        protected TPlayer sprite;

        /// <summary>
        /// Throws when no actor was given to Initialize.
        /// </summary>
        protected bool isHero { get { return this.actor.isHero; } }

        public GStateV3()
        {
        }

        public virtual void Initialize(FSM3D p_fsm, TActor p_baseSprite)
        {
            this.fsm = p_fsm;
            this.actor = p_baseSprite;
            if (actor != null)
            {
                // Null when the actor is not a TPlayer.
                this.sprite = this.actor as TPlayer;
            }
        }

        public virtual void OnRegister()
        { }

        public virtual void Enter(object info = null)
        { }

        public virtual void Update() { }

        public virtual void Exit(int nextStateID, object exit_info = null)
        { }
    }
}
