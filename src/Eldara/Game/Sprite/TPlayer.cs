/*
 * Player sprite that builds its components through the factory and, on module init, wires a
 * contact trigger on the YfTran root and a footstep callback on the body animator, then forces a
 * first base animation update. Move commands go through the state machine: an existing MOVE state
 * is reset with new waypoints, otherwise MOVE is entered with pooled params. Collisions forward to
 * the fighting manager only when this player is the hero and the other is a living TPlayer. Blend
 * updates go to a lazily pooled SpriteBaseAnim. InitModule reads GoRoot, so it must run after
 * GoRoot is set.
 */
using UnityEngine;
using System;
using Eldara.Game.State;
using Eldara.Game.GameInfo;
using Eldara.Engine.Comp;

namespace Eldara.Game.Sprite
{
    /// <summary>
    /// 玩家类
    /// </summary>
    public class TPlayer : TActor
    {
        private bool isEnterWater;
        public float outWaterHeight = 0;

        public GameObject outWaterGO;

        protected override void DoAssemblySpriteComps()
        {
            // Component setup is delegated to the factory, keyed by the TPlayer type.
            SpriteFactory.AssemblyComp<TPlayer>(this);
        }

        /// <summary>
        /// 当前角色模型加载完成之后 回调的函数
        /// </summary>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        /// <param name="paramter"></param>
        protected override void OnResLoadOver(string path, UnityEngine.Object obj, System.Object paramter)
        {
            base.OnResLoadOver(path, obj, paramter);
        }

        /// <summary>
        /// 站立状态
        /// </summary>
        /// <param name="force"></param>
        public override void Stand(bool force = true)
        {
            // The base stand runs first, then the FSM is switched to STAND; the null check lets
            // Stand be called before the state machine exists.
            base.Stand(force);
            if (Fsm != null)
            {
                Fsm.SwitchState((int)EStateTypeV3.STAND);
            }
        }

        /// <summary>
        /// The AnimComp is fetched from the sprite's components on first access and cached; a null
        /// result is looked up again on the next access.
        /// </summary>
        public AnimComp anim
        {
            get
            {
                if (_anim == null)
                {
                    _anim = comp.GetSpriteComp<AnimComp>();
                }
                return _anim;
            }
        }
        private AnimComp _anim;

        /// <summary>
        /// 寻路路点移动
        /// </summary>
        /// <param name="move"></param>
        /// <param name="startPos"></param>
        /// <param name="targetPos"></param>
        public void OnDirectionMove(Vector3 move, Vector3 startPos, Vector3 targetPos)
        {
            // When already moving, the current state takes the new waypoints instead of
            // re-entering MOVE; the cast expects the MOVE state to be a MoveToDirState.
            if (Fsm.IsCurrStateID((int)EStateTypeV3.MOVE))
            {
                MoveToDirState mts = Fsm.GetCurrState() as MoveToDirState;
                mts.OnResetEnter(move, startPos, targetPos);
            }
            else
            {
                // Enter params come from the idle-object pool and are handed to SwitchState.
                MoveToDirState.EnterParams moveToDirStateEnter = GameUtils.OnGetIdleObject<MoveToDirState.EnterParams>();
                moveToDirStateEnter.Init(move, startPos, targetPos);
                Fsm.SwitchState((int)EStateTypeV3.MOVE, moveToDirStateEnter);
            }
        }

        public override void InitModule()
        {
            // The order is base init, then contact trigger, then animation, so IsInitDone is true
            // only after all three.
            base.InitModule();
            OnInitContactTriggerComp();
            InitAnimModule();
            IsInitDone = true;
        }

        void OnInitContactTriggerComp()
        {
            // An existing ContactTriggerComp is reused or one is added; if YfTran is null, no
            // trigger is wired and no contacts are reported.
            if (GoRoot.YfTran != null)
            {
                ContactTriggerComp ctc = GoRoot.YfTran.GetComponent<ContactTriggerComp>();
                if (ctc == null) ctc = GoRoot.YfTran.gameObject.AddComponent<ContactTriggerComp>();
                ContactTriggerCom = ctc;
                ContactTriggerCom.SetContactTriggerCallback(ContactTriggerCallback);
            }
        }

        public TPlayer()
        {

        }

        public void ContactTriggerCallback(ContactTriggerComp.ContactTriggerEnum ContactTriggerEnumType, bool isEnter, GameObject _collider)
        {
            // Without Data the hero check cannot run, so the contact is logged and dropped.
            if (Data == null)
            {
                Debug.LogError("  player 没有Data  " + this.gameObject);
                return;
            }
            // Only Collision contacts on enter count; exits and other trigger types are ignored.
            if (ContactTriggerEnumType == ContactTriggerComp.ContactTriggerEnum.Collision)
            {
                if (_collider && isEnter)
                {
                    var spriteRef = _collider.GetComponentInParent<SpriteRef>();
                    if (spriteRef != null)
                    {
                        var sprite = spriteRef.spriteClass as TPlayer;
                        // For example, the hero bumping a dead player, or a non-hero player
                        // touching anyone, triggers nothing.
                        if (Singleton<PlayerGameInfo>.instance.IsHero(Data) && sprite != null && sprite.Data != null && !sprite.Data.IsDie)
                        {
                            Singleton<FightingManager>.instance.CollisionFun(this, sprite); 
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  模型身体和脚底的动画同步
        /// </summary>
        private void InitAnimModule()
        {
            Animator animator = null;
            // The animator stays null when there is no bodyCtrl, and OnInitAnimCallBack then does
            // nothing.
            if (GoRoot.bodyCtrl != null) animator = GoRoot.bodyCtrl.GetComponent<Animator>();
            OnInitAnimCallBack(animator);
            if (anim != null && anim.bodyTAnimator != null) anim.bodyTAnimator.Initialize(animator);
            // Forces an initial update with blend key 0 and both force flags set.
            UpdateBaseAnim(0, true, true);
        }

        /// <summary>
        /// 初始化动画节点回调等
        /// </summary>
        void OnInitAnimCallBack(Animator ani)
        {
            if (ani != null && ani.gameObject != null)
            {
                AnimNotify meNode = ani.gameObject.GetComponent<AnimNotify>();
                if (meNode == null)
                {
                    // A missing AnimNotify is logged and then added, so the step callback is still
                    // registered.
                    Debug.LogError(" 模型身上没有 AnimNotify 脚本 " + GoRoot.bodyCtrl.transform.parent.name);
                    meNode = ani.gameObject.AddComponent<AnimNotify>();
                }
                meNode.SetAnimActionCallBack(OnStepSound);
            }
        }

        /// <summary>
        /// 动画节点回调-- 走路脚步声
        /// </summary>
        /// <param name="index"></param>
        void OnStepSound(int index)
        {
            // The index is ignored; every step event plays the same walking clip from config.
            Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_zoulu);
        }

        public void UpdateStandAnim()
        {
        }

        public void UpdateMoveAnim()
        {
            // Movement uses the LAND_MOVE blend key without forcing.
            UpdateBaseAnim(GameConfig.LAND_MOVE);
        }

        public void UpdateBaseAnim(int _blendtreeKey = 0, bool isForce = false, bool isForceSet = false)
        {
            BaseAnim.UpdateActorMoveAnim(_blendtreeKey, isForce, isForceSet);
        }

        public void SetMoveMode(Vector2 moveMode)
        {
            BaseAnim.SetMoveMode(moveMode, true);
        }

        private SpriteBaseAnim _baseAnim;

        public SpriteBaseAnim BaseAnim
        {
            get
            {
                if (_baseAnim == null)
                {
                    // A pooled SpriteBaseAnim is taken with this player as its argument on first
                    // access and cached.
                    _baseAnim = GameUtils.OnGetIdleObject<SpriteBaseAnim>(this);
                }
                return _baseAnim;
            }
        }

        public override void tDispose(bool immediately)
        {
            base.tDispose(immediately);
        }
    }
}
