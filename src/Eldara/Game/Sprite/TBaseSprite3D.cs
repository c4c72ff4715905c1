/*
 * Base of the 3D sprite hierarchy: each instance owns a placeholder GameObject and assembles its
 * sprite components when it is constructed. Subclasses fill in the two virtual hooks and the
 * lifecycle methods Startup and tDispose. GoRoot, spacial and Loader look up their components
 * lazily and cache them.
 */
using UnityEngine;

namespace Eldara.Game.Sprite
{
    public class TBaseSprite3D : SpriteCompContainer
    {
        public bool isHero = false;
        public bool loadAnimatorOver = false;
        internal bool isDestroyImmediately;

        public TBaseSprite3D()
        {
            // The GameObject is created at construction, placed under CharacterContainer and kept
            // inactive until SpritesManager3D activates it.
            gameObject = new GameObject("TSprite_WaitUse");
            this.cachedTrm = gameObject.transform;
            this.cachedTrm.SetParent(GameInstance.instance.CharacterContainer.transform);
            this.gameObject.SetActive(false);
            // Virtual calls from the constructor reach the subclass overrides before the subclass
            // constructor body runs. Assembly must come before event registration, because
            // registration reads the components.
            DoAssemblySpriteComps();
            DoRegisterSpriteCompEvents();
        }

        //组装精灵组件 子类具体实现
        protected virtual void DoAssemblySpriteComps()
        {
        }

        protected virtual void DoRegisterSpriteCompEvents()
        {
        }

        /// <summary>
        /// 初始化精灵，一般在生成/对象池取出来使用时派发事件，这个切勿直接调用，
        /// 需要调用请用QueueAction.AddCallback，代码有时会看请直接到SpriteFactory中看
        /// </summary>
        public virtual void Startup()
        {
        }

        public virtual void tDispose(bool immediately)
        {
        }

        public virtual void OnQualityChange(int qualityLevel)
        {
        }

        protected virtual void OnChangeVisible(bool v)
        {
        }
        
        #region 游戏物体组件 做缓存
        /// <summary>
        /// 得到游戏物体的根节点组件，类似原来的roleStruct
        /// </summary>
        private SpriteGORoot _goRoot;
        public SpriteGORoot GoRoot
        {
            get
            {
                // A missing root component returns null without caching, so a later call tries
                // again. Once the root is found, its event is subscribed exactly once.
                if (_goRoot == null)
                {
                    SpriteGORootComp goRootComp = this.comp.GetSpriteComp<SpriteGORootComp>();
                    if (goRootComp == null)
                    {
                        return null;
                    }
                    _goRoot = goRootComp.goRoot;
                    _goRoot.eventListener += OnGORootEvent;
                }
                return _goRoot;
            }
        }

        private void OnGORootEvent(object sender, XEventArgs ea)
        {
       
        }
        
        #endregion

        #region 组装精灵 基础组件(如果有这个种类的需求)， 这是原来的代码，之前看不是很明白为什么要缓存，可能是为了用时快点
        //--精灵坐标
        private SpacialComp3D _spacial;
        public SpacialComp3D spacial
        {
            get
            {
                if (_spacial == null)
                {
                    _spacial = comp.GetSpriteComp<SpacialComp3D>();
                }
                return _spacial;
            }
        }

        /// <summary>
        /// 加载资源组件
        /// </summary>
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
        #endregion
    }

    

   
    


    

}
