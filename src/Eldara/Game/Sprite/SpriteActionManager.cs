/*
 * Holds shared tables keyed by action id: integer and float animator parameters, layer index and
 * layer weight. It also applies actions to a TPlayer's animator. Each table is created on first
 * access through its property, so those getters never return null. ActionActivity and
 * SetAnimtionInfo write one integer parameter through sprite.anim, while PlayAnim and
 * SyncSpriteAction start states directly on the body Animator. CompareAndCleanDifferent resets the
 * parameters that one action uses and the next one does not, and Clear empties every table and
 * each ActionInfo's lists but keeps the dictionary objects.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Eldara.Game.Sprite
{

    public class SpriteActionManager : Singleton<SpriteActionManager>
    {
        /// <summary>
        /// Groups one action's integer and float parameter values; the dictionaries are stored by
        /// reference, so Clear also empties dictionaries the caller still holds.
        /// </summary>
        public class ActionInfo
        {
            public Dictionary<string, int> intActionList;
            public Dictionary<string, float> floatActionList;

            /// <summary>
            /// The one-dictionary constructors create an empty dictionary of the other kind, so
            /// both lists are non-null; the two-argument constructor keeps whatever it is given,
            /// null included.
            /// </summary>
            public ActionInfo(Dictionary<string, int> intActions)
            {
                intActionList = intActions;
                floatActionList = new Dictionary<string, float>();
            }

            public ActionInfo(Dictionary<string, float> floatActions)
            {
                intActionList = new Dictionary<string, int>();
                floatActionList = floatActions;
            }

            public ActionInfo(Dictionary<string, int> intActions, Dictionary<string, float> floatActions)
            {
                intActionList = intActions;
                floatActionList = floatActions;
            }


            public void Clear()
            {
                intActionList.Clear();
                floatActionList.Clear();
            }
        }

        private Dictionary<int, ActionInfo> m_dActionDic;

        private Dictionary<int, int> m_dActionLayerDic;
        private Dictionary<int, float> m_dActionLayerWeightDic;

        public SpriteActionManager()
        {

        }

        public Dictionary<int, ActionInfo> ActionDic
        {
            get
            {
                if (m_dActionDic == null)
                {
                    m_dActionDic = new Dictionary<int, ActionInfo>();
                }
                return m_dActionDic;
            }
        }

        public Dictionary<int, int> ActionLayerDic
        {
            get 
            {
                if (m_dActionLayerDic == null)
                {
                    m_dActionLayerDic = new Dictionary<int, int>();
                }
                return m_dActionLayerDic;
            }
        }

        public Dictionary<int, float> ActionLayerWeightDic
        {
            get
            {
                if (m_dActionLayerWeightDic == null)
                {
                    m_dActionLayerWeightDic = new Dictionary<int, float>();
                }
                return m_dActionLayerWeightDic;
            }
        }

        public void ActionActivity(TPlayer sprite, string anim_name, int anim_value, bool play, bool set_layer, bool layer_lerp = false, float layer_weight = 0f)
        {
            // Rejects values of 0 or below, since 0 is what SetSpriteAction writes when play is
            // false.
            if (sprite == null || sprite.anim == null || anim_value <= 0)
            {
                return;
            }
            SetSpriteAction(sprite, anim_name, anim_value, play, set_layer, layer_lerp, layer_weight);
     
        }

        private void AddActionInfo(int actionId)
        {          
        }

        private void SetSpriteAction(TPlayer sprite, string anim_name, int anim_value, bool play, bool set_layer, bool layer_lerp, float layer_weight)
        {
            if (sprite == null || sprite.anim == null || anim_value <= 0)
            {
                return;
            }

            // When play is true the parameter gets anim_value; when it is false the parameter gets
            // 0.
            if (play)
            {
                sprite.anim.SetInteger(anim_name, anim_value, 1f);
            }
            else
            {
                sprite.anim.SetInteger(anim_name, 0, 1f);
            }
        }

        public void SetAnimtionInfo(TPlayer sprite,string anim_name,int anim_value)
        {
            if (sprite == null || sprite.anim == null || string.IsNullOrEmpty(anim_name))
            {
                return;
            }

            // Unlike ActionActivity, this accepts any value, 0 and negatives included; only the
            // name must be non-empty.
            sprite.anim.SetInteger(anim_name, anim_value, 1f);
        }

        public void PlayAnim(TPlayer sprite, int anim_hash, int layer, float normalizedTime)
        {
            // Hashes of 0 or below are rejected; the state starts on the given layer at
            // normalizedTime, so 0.5 starts it halfway through.
            if (sprite == null || sprite.anim == null || sprite.anim.bodyTAnimator == null || anim_hash<=0)
            {
                return;
            }

            sprite.anim.bodyTAnimator.animator.Play(anim_hash, layer, normalizedTime);
        }

        //获取动作层级
        public int GetActionLayer(int actionId)
        {
            // Ids of 0 or below map to layer 0 without touching the table.
            if (actionId <= 0)
            {
                return 0;
            }

            if (!ActionLayerDic.ContainsKey(actionId))
            {
                AddActionInfo(actionId);
            }
            return ActionLayerDic[actionId];
        }

        public float GetActionLayerWeight(int actionId)
        {
            if (actionId <= 0)
            {
                return 0f;
            }

            if (!ActionLayerWeightDic.ContainsKey(actionId))
            {
                AddActionInfo(actionId);
            }
            return ActionLayerWeightDic[actionId];
        }
        /// <summary>
        /// 重设sprite模型的动作参数
        /// </summary>
        public void SyncSpriteAction(TPlayer sprite, int layer)
        {
            if (sprite == null || sprite.anim == null || sprite.anim.bodyTAnimator == null || layer < 0)
            {
                return;
            }

            Animator animator = sprite.anim.bodyTAnimator.animator;

            if (animator != null)
            {
                int shortNameHash;
                float normalizedTime;
       
                {
                    // Restarts the given layer's current state on layer 0 at the same
                    // normalizedTime: if layer 2 plays a state at 1.4, layer 0 plays its namesake
                    // at 1.4. If layer 0 has no state with that short-name hash, nothing changes.
                    shortNameHash = animator.GetCurrentAnimatorStateInfo(layer).shortNameHash;
                    normalizedTime = animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;

                    if (animator.HasState(0, shortNameHash))
                    {
                        animator.Play(shortNameHash, 0, normalizedTime);//播同名的，层级是0,进度是剩下的时间比例
                    }

                }
                
            }

        }

        public void CompareAndCleanDifferent(TPlayer sprite,int old_actionId, int new_actionId)
        {
            if (sprite == null || sprite.anim == null || sprite.anim.bodyTAnimator == null || old_actionId <= 0 || new_actionId <= 0)
            {
                return;
            }
            Dictionary<string, int> oldIntInfo;
            int layer = 0;

            if (!ActionDic.ContainsKey(old_actionId))
            {
                AddActionInfo(old_actionId);
            }

            oldIntInfo = ActionDic[old_actionId].intActionList;
            layer = ActionLayerDic[old_actionId];

            if (!ActionDic.ContainsKey(new_actionId))
            {
                AddActionInfo(new_actionId);
            }

            Dictionary<string, int> newIntInfo = ActionDic[new_actionId].intActionList;

            bool isADifferentBinfo = true;

            if (oldIntInfo != null && newIntInfo != null)
            {

                // Resets to 0 each integer parameter of the old action whose name is absent from
                // the new one: old {Atk:3, Move:1} and new {Move:2} reset Atk and leave Move for
                // the new action to set.
                foreach (KeyValuePair<string, int> aInfo in oldIntInfo)
                {
                    isADifferentBinfo = true;
                    foreach (KeyValuePair<string, int> bInfo in newIntInfo)
                    {
                        if (aInfo.Key == bInfo.Key)
                        {
                            isADifferentBinfo = false;
                            break;
                        }
                    }
                    if (isADifferentBinfo)
                    {
                        sprite.anim.SetInteger(aInfo.Key, 0);
                    }
                }
                // Then zeroes the weight of the old action's layer through TOneAnimator, which
                // queues the value if the Animator is not yet initialized; this runs only when
                // both lists exist.
                sprite.anim.bodyTAnimator.SetLayerWieght(layer, 0);
            }
        }

        public void Clear()
        {
            if (m_dActionDic != null)
            {
                // Clears each ActionInfo's dictionaries before dropping the entries, which also
                // empties dictionaries shared with callers.
                foreach (KeyValuePair<int, ActionInfo> info in m_dActionDic)
                {
					info.Value.Clear();
				}
                m_dActionDic.Clear();
            }

            if (m_dActionLayerDic != null)
            {
                m_dActionLayerDic.Clear();
            }

            if (m_dActionLayerWeightDic != null)
            {
                m_dActionLayerWeightDic.Clear();
            }
        }

    }
}
