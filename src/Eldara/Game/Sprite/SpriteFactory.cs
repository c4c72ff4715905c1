/*
 * Builds or reuses 3D actors for a SpriteData through SpritesManager3D, then wires them up in two
 * phases. CreateSprite and CreatePhotoSprite both go through CreateCorrectSprite. That method
 * returns an already registered sprite with the same spriteId after reactivating it, or asks the
 * manager for a fresh pooled one. Fresh THero and TPlayer instances get a SpriteRef back-link and
 * their Data before OnInit runs, because OnInit positions the actor from Data. Startup is never
 * called directly: it is queued through QueueAction, so it runs after creation has returned.
 * AssemblyComp is the component recipe that THero uses while it is being constructed.
 */
using UnityEngine;
using System;
using Eldara;
using Eldara.Engine.Comp;
using Eldara.Game.Sprite;
using Eldara.Game.State;
using Object = System.Object;

namespace Eldara.Game.Sprite
{
    public class SpriteFactory
    {
        private static Action<TActor> hm;

        /// <summary>
        /// Runs OnInit at once but queues Startup through QueueAction with 0. The callback is
        /// queued even for a null actor, and OnInitSprite then ignores it.
        /// </summary>
        private static void OnAddSpriteStartup<T>(T t,Object obj) where T : TActor
        {
            if (t != null)
            {
                t.OnInit(obj);
            }
            QueueAction.AddCallback<TActor>(OnInitSprite, t, 0);
        }

        private static void OnInitSprite(TActor actor)
        {
            if (actor!=null)
            {
                actor.Startup();
            }
        }
        /// <summary>
        /// 创建普通3d游戏物体 直接生成预制体
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CreateSprite<T>(SpriteData data, string name, Object obj = null) where T : TActor, new()
        {
            return CreateCorrectSprite<T>(data, name, obj);
        }
        
        /// <summary>
        /// 创建头像模型图片应该展示的 3d游戏物体  从Data中拿取数值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CreatePhotoSprite<T>(SpriteData data, string name, int type, Object obj = null) where T : TActor, new()
        {
           return CreateCorrectSprite<T>(data, name, obj, true, type);
        }
        /// <summary>
        /// 创建指定游戏物体
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        /// <param name="obj"></param>
        /// <param name="isPhoto"></param>
        /// <param name="stype"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static T CreateCorrectSprite<T>(SpriteData data, string name, Object obj, bool isPhoto = false,int stype = (int) SpriteType.Hero) where T : TActor, new()
        {
            T sprite = null;
            // The lookup uses spriteId alone, across all types. If the registered sprite is not a
            // T, the cast yields null and the code falls through to the manager's CreateSprite.
            sprite = Singleton<SpritesManager3D>.instance.GetSprite(data.spriteId) as T;
            if (sprite != null)
            {
                // A reused sprite gets Stand before IsActive is set back to true. It skips OnInit
                // and the queued Startup, so its Data and loaded model stay as they were.
                if (!sprite.IsActive)
                {
                    sprite.Stand();
                    sprite.IsActive = true;
                }
                return sprite;
            }
            // The SpriteType is passed as its int value and guid is always 0. The name argument
            // goes in as the prefab name.
            sprite = Singleton<SpritesManager3D>.instance.CreateSprite<T>(data.spriteId, (int)data.Type, name, 0);
             
            Type typeClass = sprite.GetType();
            // This compares exact types. A subclass of THero or TPlayer matches neither branch, so
            // no SpriteRef or Data is set here, and OnInit's position reset and Startup then both
            // find Data null.
            if (typeClass == typeof (THero))
            {
                CreateHero(sprite, data);
            }
            else if (typeClass == typeof (TPlayer))
            {
                CreatePlayer(sprite,data);
            }
            // Must come after CreateHero or CreatePlayer so that Data is already set when OnInit
            // reads it.
            OnAddSpriteStartup<T>(sprite, obj);
            return sprite;
        }

        private static void CreateHero<T>(T sprite, SpriteData data) where T : TActor
        {
            // Reuses a SpriteRef already on the GameObject or adds one, then points it back at
            // this actor. Assigning hero on the manager also sets the actor's isHero flag.
            GameObject gameObject = sprite.gameObject;
            SpriteRef sprite_ref = gameObject.GetComponent<SpriteRef>();
            if (sprite_ref == null)
            {
                sprite_ref = gameObject.AddComponent<SpriteRef>();
            }
            sprite_ref.spriteClass = sprite;
            sprite.Data = data;       
            Singleton<SpritesManager3D>.instance.hero = sprite;
            InitHeroController(sprite);

        }

        private static void CreatePlayer<T>(T sprite, SpriteData data) where T : TActor
        {   
            GameObject gameObject = sprite.gameObject;
            SpriteRef sprite_ref = gameObject.GetComponent<SpriteRef>();
            if (sprite_ref == null)
            {
                sprite_ref = gameObject.AddComponent<SpriteRef>();
            }
            sprite_ref.spriteClass = sprite;
            sprite.Data = data;
            InitPlayerController(sprite);
        }

        public static void AssemblyComp<T>(T t) where T : TActor
        {
            T player = t;
            // Every actor built here gets the GO root and loader components. Tran, GoRoot and the
            // load callbacks all reach through them.
            player.comp.AddSpriteComp<SpriteGORootComp>();
            player.comp.AddSpriteComp<MainLoaderSpriteComp>();

            // This runs from the TBaseSprite3D constructor, where GetType already returns the
            // runtime type, so a THero under construction takes the THero branch.
            Type typeClass = t.GetType();
            if (typeClass == typeof (THero))
            {
                player.comp.AddSpriteComp<SpacialComp3D>();
                player.comp.AddSpriteComp<AnimComp>();
                
                // Only THero gets an FSM, seeded with pooled Stand, MoveToDir and Die states. A
                // TPlayer assembled here gets no FSM.
                FSM3D com_fsm = player.AddSpriteComp<FSM3D>();
                com_fsm.Setup(player);
                com_fsm.AddState(ScriptPool<StandState>.GetIdleObject());
                com_fsm.AddState(ScriptPool<MoveToDirState>.GetIdleObject());
                com_fsm.AddState(ScriptPool<DieState>.GetIdleObject());
            }
            else if (typeClass == typeof (TPlayer))
            {
                player.comp.AddSpriteComp<SpacialComp3D>();
                player.comp.AddSpriteComp<AnimComp>();
            }
            
       
        }
        
        private static void InitHeroController<T>(T t)  {
            if (t == null)
            {
                return ;
            }

            TActor sprite = t as TActor;
            if (sprite == null)
            {
                return ;
            }
        }

        private static void InitPlayerController<T>(T t) {
            if (t == null)
            {
                return ;
            }

            TActor sprite = t as TActor;
            if (sprite == null)
            {
                return ;
            }
        }
    }
}
