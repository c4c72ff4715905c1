/*
 * Base behaviour for a 3D game actor: it initialises the actor from its SpriteData, loads its
 * model and reacts once the model arrives. The factory sets Data and calls OnInit to mark the
 * actor active and place it. Startup later starts ChangeForm and Load, which hand the avatar path
 * to the loader component. The loader's EVENT_LOAD_CONTENT_OK event comes back through OnLoadEvent
 * to OnResLoadOver, which sets layers and tags on the body and then signals the loader. tDispose
 * clears the active flag and returns Data to its pool, which is how late callbacks detect a sprite
 * that was removed in the meantime.
 */
using System;
 
using Eldara.Engine.Comp;
using Eldara.Game.State;
using UnityEngine;
using Object = System.Object;

namespace Eldara.Game.Sprite
{
    public class TActor : TBaseSprite3D
    {
        /// <summary>
        /// rotX and rotY hold the last angles FaceTo computed; only rotY is pushed to the spacial
        /// component.
        /// </summary>
        private float rotX = 0;
        private float rotY = 0;
        public bool IsActive { get; set; }
        //--模型是否加载完成
        public bool IsInitDone { get; protected set; }
        //--角色坐标
        public Transform SpriteTran{ get; set;}

        private MainLoaderSpriteComp _loader;
        public MainLoaderSpriteComp Loader
        {
            get
            {
                if (_loader == null)
                {
                    _loader = this.comp.GetSpriteComp<MainLoaderSpriteComp>();
                }
                return _loader;
            }
        }

        //脚本基本控制
        private FSM3D _fsm;
        public FSM3D Fsm
        {
            get
            {
                if (_fsm == null)
                {
                    _fsm = this.comp.GetSpriteComp<FSM3D>();
                }
                return _fsm;
            }
        }
      

        /// <summary>
        /// 角色属性
        /// </summary>
        public SpriteData Data { get; set; }
        /// <summary>
        /// 当前形象模型ID
        /// </summary>
        public string currModelId { get; private set; }

        private ContactTriggerComp _ContactTriggerComp;
        /// <summary>
        /// Reads and writes through GoRoot, so it depends on a SpriteGORootComp having been
        /// assembled.
        /// </summary>
        public Transform Tran { get { return GoRoot.bodyContainerTrm; } protected set { GoRoot.bodyContainerTrm = value; } }

        /// <summary>
        /// 公共初始化
        /// </summary>
        /// <param name="obj"></param>
        public virtual void OnInit(Object obj)
        {
            this.IsActive = true;
            this.IsInitDone = false;

            // ResetPosRotation needs Data, which is why the factory assigns Data before this call.
            // Without it the actor is not moved.
            this.SpriteTran = gameObject.transform;
            this.ResetPosRotation();
        }

        /// <summary>
        /// 重置角色位置和方向
        /// </summary>
         public void ResetPosRotation()
        {

            // Copies Data.SpritePos into the spacial component's world position, and does nothing
            // when either of them is missing.
            if (this.spacial == null || this.Data == null)
            {
                return;
            }
            this.spacial.worldPosi = this.Data.SpritePos;
        }

        public override void Startup()
        {
            // Startup runs from a queued callback, so the sprite may already have been disposed,
            // and tDispose nulls Data. This check stops a load for such a sprite.
            if (this.Data == null)
            {
                Debug.Log("因为队列创建，然后删除太快，导致没有data，问题不大  Tactor 没有Data  " + this.gameObject.name);
                return;
            }
            //--转换角色形象
            this.ChangeForm(Data.AvatarPath);
        }

        
        protected override void DoRegisterSpriteCompEvents()
        {
            // Runs from the TBaseSprite3D constructor after DoAssemblySpriteComps, so the
            // components already exist. A missing FSM or loader is simply skipped.
            base.DoRegisterSpriteCompEvents();

            if (this.Fsm != null)
            {
                this.Fsm.eventListener += OnFSMEvent;
            }
            if (this.Loader != null)
            {
                this.Loader.eventListener += OnLoadEvent;
            }
        }

        protected virtual void OnLoadEvent(object sender, XEventArgs ea)
        {
            // Only the load-complete event is handled. The loaded object travels in ea.data, and
            // the path is read from the loader.
            switch (ea.name)
            {
                case "EVENT_LOAD_CONTENT_OK":
                    this.OnResLoadOver(this.Loader.nowSprPathName, ea.data as UnityEngine.Object, null);
                    break;
            }
        }

        protected virtual void OnResLoadOver(string path, UnityEngine.Object obj, Object paramter)
        {
            if (this.Data == null)
            {
                Debug.Log("data=null" + path + "   " + obj + "   " + paramter);
           }
            // A null object or a disposed sprite stops here, with nothing applied.
            if (obj == null || this.Data == null)
            {
                return;
            }
               
            // IsActive false means the sprite was disposed while loading, so the freshly loaded
            // GameObject goes back to the pool under its path instead of being attached.
            if (!IsActive)
            {
                Singleton<GameObjectPoolMangger>.instance.Recycle(path, obj as UnityEngine.GameObject);
                return;
            }
            // Layers go on first so that InitModule can copy the body's layer onto the HUD. The
            // loader is signalled last, after layers and tags are final.
            if (IsSetCollision())
            {
                SetLayer(Tran, SpriteLayerEnum.Collision, true);
            }
            else
            {
                SetLayer(Tran, SpriteLayerEnum.Sprite, true);
            }
            InitModule();
            this.Loader.OnResLoadOverCallBack();
        }

        public void OnResLoadOverCallBack(Action<object> callback, Object parameter = null)
        {
            // Forwards to the loader, which keeps the callback together with its parameter.
            this.Loader.OnRegisterLoadOverCallBack(callback, parameter);
        }

        protected virtual void OnFSMEvent(object sender, XEventArgs ea)
        {
            switch (ea.name)
            {
                // When any FSM state reports completion, the actor returns to Stand.
                case "EVENT_FSM_STATE_COMPLETE":
                    this.Stand();
                    break;
            }
        }

        public virtual void Stand(bool force = true)
        {

        }

        public virtual void Die( bool isStopLast=false,bool forceDieAnim=false)
        {

            // Returns early unless ceshi.isDie is true.
            if (!ceshi.isDie)
            {
                return;
            }


            Debug.Log("角色死亡");
            // The parameters come from a pool and are filled before the switch to the DIE state.
            // This needs Fsm, which only THero gets from AssemblyComp.
            DieState.EnterParams param = GameUtils.OnGetIdleObject<DieState.EnterParams>();
            
            param.Init(isStopLast, forceDieAnim);

            this.Fsm.SwitchState((int)EStateTypeV3.DIE, param);

            // Only the hero plays the fall sound, calls ClearZhangai and reports the Dead event.
            // The broadcast below goes out for every actor that gets this far.
            if (this.isHero)
            {
                Singleton<AudioManager>.instance.PlayOneAudio(Singleton<GameConfig>.instance.audio_Path_shuaidao);
                Singleton<SceneController>.instance.ClearZhangai();
                AdjustSdkManager.CheckEvent("Dead");
            }




            EventCenter.Broadcast(EGameEvent.eeGameEvent_HeroDie, this);

        }
        

        public virtual void InitModule()
        {
            InitComponentModule();
        }
        private void InitComponentModule()
        {
            if (this.Tran == null)
            {
                return;
            }
            // Both steps need the HUD node. For the hero the HUD is tagged Player and copies the
            // body's current layer; in THero that happens before the Hero layer is applied.
            if (this.GoRoot.hudTrm != null)
            {
                if (this.isHero)
                {
                    this.GoRoot.hudTrm.tag = TagEnum.Player;
                    this.GoRoot.hudTrm.gameObject.layer = this.Tran.gameObject.layer;
                }
   
                if (IsSetCollision())
                {
                    this.SetTag(this.GoRoot.bodyCtrl.transform, TagEnum.Collision, true);
                    this.GoRoot.hudTrm.gameObject.layer = this.Tran.gameObject.layer;
              
                }
            }
        }

        private bool IsSetCollision()
        {
            // True only for the listed SpriteType values. These get the Collision layer and tag
            // instead of the plain Sprite layer.
            return Data != null && (Data.Type == SpriteType.luzhang || Data.Type == SpriteType.jingjiexian || Data.Type == SpriteType.chaopiao || Data.Type == SpriteType.che || Data.Type == SpriteType.tunvlang 
                ||Data.Type == SpriteType.jiejiuyao || Data.Type == SpriteType.gou ||Data.Type==SpriteType.luzhang2);
        }

        public virtual void FaceTo(Vector3 vector, bool needLerp = false)
        {
            // Normalising a zero vector leaves it zero, so a zero direction changes nothing.
            vector.Normalize();
            if (vector != Vector3.zero)
            {
                // With needLerp, each call moves the rotation 1×deltaTime of the way toward the
                // target, about 0.017 at 60 frames per second, so the turn happens gradually over
                // many calls. Without SpriteTran it snaps instead.
                if (needLerp && SpriteTran != null)
                {
                    Vector3 eulerAngles = Quaternion
                        .Slerp(SpriteTran.rotation, Quaternion.LookRotation(vector), 1f * Time.deltaTime)
                        .eulerAngles;
                    rotX = eulerAngles.x;
                    rotY = eulerAngles.y;
                }
                else
                {
                    Vector3 eulerAngles = Quaternion.LookRotation(vector).eulerAngles;
                    rotX = eulerAngles.x;
                    rotY = eulerAngles.y;
                }

                spacial.rotY = rotY;
            }
        }

        public void SetLayer(Transform tran, SpriteLayerEnum layer, bool children = false)
        {
            // Only the root's current layer is compared. If tran already has the layer, its
            // children are left untouched even when children is true.
            if (Tran != null && tran.gameObject.layer != (int)layer)
            {
                GameUtils.SetLayer(tran, layer,children);
            }
        }

        public void SetTag(Transform tran, string tag, bool children = false)
        {
            // Like SetLayer, only the root's tag is compared before the whole subtree is retagged.
            if (Tran != null && tran.gameObject.tag != tag)
            {
                GameUtils.SetTag(tran, tag, children);
            }
        }

        /// <summary>
        /// Data is cleared last, via OnRecoveryCompScript. SpritesManager3D's DoDestroySprite reads
        /// Data.AvatarPath before it calls this.
        /// </summary>
        public override void tDispose(bool immediately)
        {
            base.tDispose(immediately);
            IsActive = false;
            IsInitDone = false;
            this.currModelId = String.Empty;
            OnRecoveryCompScript();
        }
        protected virtual void OnRecoveryCompScript()
        {
            if (Data != null)
            {
                // Data's own pooled scripts go back first, then the reference is dropped so that
                // late callbacks see null.
                Data.RecoveryScriptPool();
                Data = null;
            }
        }

        protected virtual void ChangeForm(string AvatarPath)
        {
            //--正常切换模型（武器切换）
            Load(AvatarPath);
        }

        protected void Load(string AvatarPath)
        {
            // An empty path logs and stops before anything is renamed or loaded.
            if (AvatarPath == string.Empty)
            {
                Debug.Log("TActor.Load没有找到 AvatarPath:为空");
                return;
            }
            // Names the object Type_spriteId_name; for example, type Hero, id 7 and name a give
            // Hero_7_a.
            this.gameObject.name = string.Format("{0}_{1}_{2}",this.Data.Type,this.Data.spriteId,this.Data.name);

            //--加载模型
            this.currModelId = AvatarPath;
            // currModelId is recorded before the load starts, and the current IsActive flag is
            // passed to the loader.
            Loader.Load(AvatarPath, this.IsActive);
        }


        #region 精灵组件
        public ContactTriggerComp ContactTriggerCom
        {
            get
            {
                // Unlike the other cached components, this one is a Unity component on the
                // GameObject, and the setter can replace the cache.
                if (_ContactTriggerComp == null)
                {
                    _ContactTriggerComp = gameObject.GetComponent<ContactTriggerComp>();
                }

                return _ContactTriggerComp;
            }
            set { _ContactTriggerComp = value; }
    }
        #endregion
    }
}
