/*
 * Wraps a Unity Animator so callers can play states, read clips and set parameters by name, even
 * before the Animator has finished initializing. Initialize indexes the controller's clips by name
 * and, when the Animator is ready, also its parameter names. The setters use that name set as a
 * filter. While the Animator or the name set is not ready, they queue values in per-type
 * dictionaries instead. Each queue registers a Check callback with Tick.AddUpdate; the callback
 * waits for isInitialized, loads the name set if needed, replays the queued values with saving
 * disabled, empties the queue and unregisters itself. Clear and ClearAnim drop the Animator, the
 * queues and their callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Eldara;

namespace Eldara.Engine.Comp
{
	public class TOneAnimator
	{
        private Animator _animator;
        /// <summary>
        /// Maps clip name to clip and is rebuilt by Initialize; when two clips share a name, the
        /// later one in animationClips wins.
        /// </summary>
        private Dictionary<string, AnimationClip> _clipDict;

        /// <summary>
        /// Parameter names of the Animator, used only as a set (every value is true); stays null
        /// until the Animator is initialized and has a non-empty parameter array.
        /// </summary>
        private Dictionary<string, bool> m_AnimParameterDic;

        public TOneAnimator()
		{
		}

        public Animator animator
        {
            get {
                return _animator;
            }
        }

        public void Initialize(Animator p_animator)
        {
            // Stored before the check, so even when the method returns early, the setters and
            // CrossFade still act on this Animator, while _clipDict is left as it was.
            _animator = p_animator;
            if(_animator == null || _animator.runtimeAnimatorController == null)
            {
                Debug.Log("!!!TOneAnimator.Initialize 某个animator是null");
                return;
            }
            _clipDict = new Dictionary<string, AnimationClip>();
            foreach (AnimationClip clip in _animator.runtimeAnimatorController.animationClips)
            {
                _clipDict[clip.name] = clip;
            }
            // An Animator that is not yet initialized leaves m_AnimParameterDic null; the first
            // Check callback that runs after initialization fills it.
            if (_animator.isInitialized)
            {
                GetAnimationParameter();
            }
        }

        private void GetAnimationParameter()
        {
            AnimatorControllerParameter[] parameters = _animator.parameters;
            // With no parameters the name set stays null, so setters never filter by name: a
            // SetInteger call is queued once, then the Check callback replays it with is_save
            // false, which skips the filter and writes straight to the Animator.
            if (parameters == null || parameters.Length == 0)
            {
                return;
            }

            int length = parameters.Length;
            m_AnimParameterDic = new Dictionary<string, bool>();
            for (int i = 0; i < length; i++)
            {
                m_AnimParameterDic[parameters[i].name] = true;
            }
        }

        /// <summary>
        /// _clipDict is emptied but kept, so Dump and DumpClipNames afterwards iterate an empty
        /// set; ClearAnim then unregisters every pending Check callback.
        /// </summary>
        public void Clear()
        {
            _animator = null;
            if (_clipDict != null)
            {
				_clipDict.Clear();
			}
            
            ClearAnim();
        }

        public AnimationClip GetClip(string clipName)
        {
            if (_clipDict.ContainsKey(clipName))
            {
                return _clipDict[clipName];
            }
            return null;
        }

        /**
	     * 获取动作时间
	     * */
        public float GetClipLength(string clipName)
        {
            // Gives the clip length in seconds, or 0 with a log line when the name is unknown, so
            // a 0 result also covers a missing clip.
            AnimationClip clip = GetClip(clipName);
            if (clip != null)
            {
                return clip.length;
            }
            Debug.Log("TOneAnimator无此动作" + clipName);
            return 0;
        }

        /**
	     * 播放速度
	     * */
        public void ChangeSpeed(float speed)
        {
            if (_animator != null)
            {
                _animator.speed = speed;
            }
        }
        /**
         * 获取动画播放速度
	     * */
        public float GetCurrAnimSpeed()
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.GetCurrAnimSpeed Animator为null");
                return -1;
            }

            return _animator.speed;
        }
        /**
	     * 播放动作。支持同一clip重复播放（如硬直被打多次），自动重置动作时间
	     * */
        public void CrossFade(String clipName, float durTime = 0.1f)
        {
            if (_animator == null)
            {
                return;
            }
            // Evaluates the Animator with zero time so the layer 0 transition check below reads
            // its current state.
            _animator.Update(0);  //Foce Update AnimatorManager  
            //如果没有过渡状态，直接切换
            if (_animator.GetNextAnimatorStateInfo(0).fullPathHash == 0)
            {
                // A next-state hash of 0 means layer 0 is not in a transition, so the cross-fade
                // can start directly; only layer 0 is checked.
                _animator.CrossFade(clipName, durTime);
            }
            else
            {
                //如果有过渡状态，立即跳到过渡目标状态，再切换成目标状态
                //否则无法切换到过渡状态中的同个动作上
                //可以重新播放上次动作（不管上次有没有播完）
                _animator.Play(_animator.GetNextAnimatorStateInfo(0).fullPathHash);
                // The second zero-time evaluation commits the jump to the former transition
                // target, so the new cross-fade starts from that state rather than from inside a
                // transition.
                _animator.Update(0);  //Foce Update AnimatorManager  and make effect be sure do not crossfade
                _animator.CrossFade(clipName, durTime);
            }
        }

        //播放动作（不考虑贯穿）
        public void PlayOnce(string clipName)
        {
            if (_animator == null)
            {
                return;
            }
            // Starts the named state at once, with no blend and no transition check, unlike
            // CrossFade.
            _animator.Play(clipName);
        }


        //-----------------------动作字典------------------------------------//
        private Dictionary<string, int> m_dIntDic;
        /// <summary>
        /// These queues hold values set before the Animator or its parameter names were ready,
        /// keyed by parameter name (layer index for weights); saving a key again overwrites the
        /// earlier value, and the trigger queue uses only its keys.
        /// </summary>
        private Dictionary<string, float> m_dFloatDic;
        private Dictionary<string, bool> m_dBoolDic;
        private Dictionary<string, bool> m_dTriggerDic;
        private Dictionary<int, float> m_dWeightDic;

        //存入int参数
        private void SaveIntDic(string param, int val)
        {
            if (m_dIntDic == null)
            {
                m_dIntDic = new Dictionary<string, int>();
            }
            m_dIntDic[param] = val;
            // Registers CheckAnimInt when the queue holds exactly one entry after this write, as
            // it does for the first value queued after a flush; the flush empties the queue, so a
            // later save registers it again. The other Save methods follow the same pattern.
            if (m_dIntDic.Count == 1)
            {
                Tick.AddUpdate(CheckAnimInt);
            }
        }

        //存入float参数
        private void SaveFloatDic(string param, float val)
        {
            if (m_dFloatDic == null)
            {
                m_dFloatDic = new Dictionary<string, float>();
            }
            m_dFloatDic[param] = val;
            if (m_dFloatDic.Count == 1)
            {
                Tick.AddUpdate(CheckAnimFloat);
            }
        }

        //存入bool参数
        private void SaveBoolDic(string param, bool val)
        {
            if (m_dBoolDic == null)
            {
                m_dBoolDic = new Dictionary<string, bool>();
            }
            m_dBoolDic[param] = val;
            if (m_dBoolDic.Count == 1)
            {
                Tick.AddUpdate(CheckAnimBool);
            }
        }

        //存入Trigger参数
        private void SaveTriggerDic(string param)
        {
            if (m_dTriggerDic == null)
            {
                m_dTriggerDic = new Dictionary<string, bool>();
            }
            // A trigger carries no value, so queuing the same trigger several times before the
            // flush fires it once.
            m_dTriggerDic[param] = true;
            if (m_dTriggerDic.Count == 1)
            {
                Tick.AddUpdate(CheckAnimTrigger);
            }
        }

        //存入LayerWeight参数
        private void SaveLayerWeight(int layer,float weight)
        {
            if (m_dWeightDic == null)
            {
                m_dWeightDic = new Dictionary<int, float>();
            }
            // Weights are queued unclamped; SetLayerWieght clamps them when CheckLayerWeight
            // replays them.
            m_dWeightDic[layer] = weight;            
            if (m_dWeightDic.Count == 1)
            {
                Tick.AddUpdate(CheckLayerWeight);
            }
        }
        /// <summary>
        /// Update--检查Anim中的int
        /// </summary>
        private void CheckAnimInt()
        {
            // If the Animator has been dropped, the callback stops polling and leaves the queued
            // values in m_dIntDic.
            if (_animator == null)
            {
                Tick.RemoveUpdate(CheckAnimInt);
                return;
            }

            // Until isInitialized is true the callback stays registered, keeps the queue intact
            // and tries again on its next call.
            if (_animator.isInitialized)
            {
                if (m_AnimParameterDic == null)
                {
                    GetAnimationParameter();
                }
                foreach (KeyValuePair<string, int> pair in m_dIntDic)
                {
                    // Passing is_save false matters: if the name set is still null, a saving call
                    // would write into m_dIntDic while it is being enumerated, which throws.
                    SetInteger(pair.Key, pair.Value, false);
                }

                // The queue is emptied after the loop, because the dictionary cannot change during
                // the foreach.
                m_dIntDic.Clear();
                Tick.RemoveUpdate(CheckAnimInt);
            }
        }

        /// <summary>
        /// Update--检查Anim中的float
        /// </summary>
        private void CheckAnimFloat()
        {
            if (_animator == null)
            {
                Tick.RemoveUpdate(CheckAnimFloat);
                return;
            }

            if (_animator.isInitialized)
            {
                if (m_AnimParameterDic == null)
                {
                    GetAnimationParameter();
                }
                foreach (KeyValuePair<string, float> pair in m_dFloatDic)
                {
                    SetFloat(pair.Key, pair.Value,false);
                }

                m_dFloatDic.Clear();
                Tick.RemoveUpdate(CheckAnimFloat);
            }
        }

        /// <summary>
        /// Update--检查Anim中的bool
        /// </summary>
        private void CheckAnimBool()
        {
            if (_animator == null)
            {
                Tick.RemoveUpdate(CheckAnimBool);
                return;
            }

            if (_animator.isInitialized)
            {
                if (m_AnimParameterDic == null)
                {
                    GetAnimationParameter();
                }
                foreach (KeyValuePair<string, bool> pair in m_dBoolDic)
                {
                    SetBool(pair.Key, pair.Value, false);
                }

                m_dBoolDic.Clear();
                Tick.RemoveUpdate(CheckAnimBool);

            }
        }

        /// <summary>
        /// Update--检查Anim中的Trigger
        /// </summary>
        private void CheckAnimTrigger()
        {
            if (_animator == null)
            {
                Tick.RemoveUpdate(CheckAnimTrigger);
                return;
            }

            if (_animator.isInitialized)
            {
                if (m_AnimParameterDic == null)
                {
                    GetAnimationParameter();
                }
                foreach (KeyValuePair<string, bool> pair in m_dTriggerDic)
                {
                    // Each queued trigger is set once on the Animator, in dictionary enumeration
                    // order, and names missing from the parameter set are skipped.
                    SetTrigger(pair.Key, false);
                }

                m_dTriggerDic.Clear();
                Tick.RemoveUpdate(CheckAnimTrigger);
            }
        }

        /// <summary>
        /// Update--检查Anim中的LayerWeight
        /// </summary>
        private void CheckLayerWeight()
        {
            if (_animator == null)
            {
                Tick.RemoveUpdate(CheckLayerWeight);
                return;
            }

            if (_animator.isInitialized)
            {
                // Weights need no name lookup, so this flush does not load the parameter set and
                // waits only for isInitialized.
                foreach (KeyValuePair<int, float> pair in m_dWeightDic)
                {
                    SetLayerWieght(pair.Key, pair.Value);
                }

                m_dWeightDic.Clear();
                Tick.RemoveUpdate(CheckLayerWeight);
            }
        }

        /// <summary>
        /// 清除动作信息(Int,Float,Bool,Trigger等)
        /// </summary>
        private void ClearAnim()
        {   
            // Each queue is nulled, not just emptied, and its callback unregistered, so the next
            // Save builds a fresh queue and registers again; the parameter set is also dropped and
            // reloaded by the next Initialize or Check callback.
            if(m_dIntDic != null)
            {
                m_dIntDic.Clear();
                m_dIntDic = null;
                Tick.RemoveUpdate(CheckAnimInt);
            }

            if (m_dFloatDic != null)
            {
                m_dFloatDic.Clear();
                m_dFloatDic = null;
                Tick.RemoveUpdate(CheckAnimFloat);
            }

            if (m_dBoolDic != null)
            {
                m_dBoolDic.Clear();
                m_dBoolDic = null;
                Tick.RemoveUpdate(CheckAnimBool);
            }

            if (m_dTriggerDic != null)
            {
                m_dTriggerDic.Clear();
                m_dTriggerDic = null;
                Tick.RemoveUpdate(CheckAnimTrigger);
            }

            if (m_AnimParameterDic != null)
            {
                m_AnimParameterDic.Clear();
                m_AnimParameterDic = null;
            }

            if(m_dWeightDic != null)
            {
                m_dWeightDic.Clear();
                m_dWeightDic = null;
                Tick.RemoveUpdate(CheckLayerWeight);
            }
        }

        /// <summary>
        /// 设置int--动作
        /// </summary>
        public void SetInteger(string param, int val, bool is_save =true)
        {
            if (_animator == null)
            {
                return;
            }

            // Queues when the Animator is not initialized or the name set is unknown; the Check
            // callbacks pass is_save false so their replay reaches the else branch.
            if((!_animator.isInitialized || m_AnimParameterDic == null) && is_save)
            {
                SaveIntDic(param, val);
                return;
            }
            else
            {
                // A known name set acts as a filter, and unknown names are dropped without a log;
                // when the set is null, which happens here only with is_save false, the value goes
                // straight to the Animator.
                if (m_AnimParameterDic != null && !m_AnimParameterDic.ContainsKey(param))
                {
                    return;
                }
                _animator.SetInteger(param, val);
            }
        }

        /// <summary>
        /// 设置float--动作
        /// </summary>
        public void SetFloat(string param, float val, bool is_save = true)
        {
            if (_animator == null)
            {
                return;
            }
            if ((!_animator.isInitialized || m_AnimParameterDic == null) && is_save)
            {
                SaveFloatDic(param, val);
                return;
            }
            else
            {
                if (m_AnimParameterDic != null && !m_AnimParameterDic.ContainsKey(param))
                {
                    return;
                }
                _animator.SetFloat(param, val);
            }
        }

        /// <summary>
        /// 设置bool--动作
        /// </summary>
        public void SetBool(string param, bool val, bool is_save = true)
        {
            if (_animator == null)
            {
                return;
            }
            if ((!_animator.isInitialized || m_AnimParameterDic == null) && is_save)
            {
                SaveBoolDic(param, val);
                return;
            }
            else
            {
                if (m_AnimParameterDic != null && !m_AnimParameterDic.ContainsKey(param))
                {
                    return;
                }
                _animator.SetBool(param, val);
            }
        }

        /// <summary>
        /// 设置Trigger--动作
        /// </summary>
        public void SetTrigger(string param, bool is_save = true)
        {
            if (_animator == null)
            {
                return;
            }
            if ((!_animator.isInitialized || m_AnimParameterDic == null) && is_save)
            {
                SaveTriggerDic(param);
                return;
            }
            else
            {
                if (m_AnimParameterDic != null && !m_AnimParameterDic.ContainsKey(param))
                {
                    return;
                }
                _animator.SetTrigger(param);
            }
        }

        /// <summary>
        /// 获取int
        /// </summary>
        public int GetInteger(string param)
        {
            // Reads require the parameter set, so before initialization, or for an Animator
            // without parameters, these getters log and return their fallback (-1 or false).
            if (_animator == null || m_AnimParameterDic == null || !m_AnimParameterDic.ContainsKey(param))
            {
                Debug.Log("TOneAnimator.GetInteger Animator为null Or No Have " + param);
                return -1;
            }
            return _animator.GetInteger(param);
        }

        /// <summary>
        /// 获取float
        /// </summary>
        public float GetFloat(string param)
        {
            if (_animator == null || m_AnimParameterDic == null || !m_AnimParameterDic.ContainsKey(param))
            {
                Debug.Log("TOneAnimator.GetFloat Animator为null Or No Have " + param);
                return -1;
            }
            return _animator.GetFloat(param);
        }

        /// <summary>
        /// 获取bool
        /// </summary>
        public bool GetBool(string param)
        {
            if (_animator == null || m_AnimParameterDic == null || !m_AnimParameterDic.ContainsKey(param))
            {
                Debug.Log("TOneAnimator.GetBool Animator为null Or No Have " + param);
                return false;
            }
            return _animator.GetBool(param);
        }

        /// <summary>
        /// 获取当前动作名字
        /// </summary>
        /// <returns></returns>
        public string GetCurrAnimName(int layerIndex)
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.GetCurrAnimName Animator为null");
                return null;
            }
            // Takes the first entry of the layer's current clip info, which during a blend is one
            // of several clips; gives null when the list is empty.
            AnimatorClipInfo[] currAnimatorClipInfoList = _animator.GetCurrentAnimatorClipInfo(layerIndex);
            if (currAnimatorClipInfoList.Length > 0)
            {
                return currAnimatorClipInfoList[0].clip.name;
            }
            return null;
        }

        /// <summary>
        /// 获取当前动作的进度
        /// </summary>
        public float GetCurrAnimProcess(int layerIndex)
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.GetCurrAnimProcess Animator为null");
                return -1;
            }
            AnimatorStateInfo currState = _animator.GetCurrentAnimatorStateInfo(layerIndex);           
            // Keeps only the fractional part of normalizedTime, the progress within the current
            // loop: 2.35 (third pass, 35% in) gives 0.35; the cast truncates toward zero, so -0.2
            // stays -0.2.
            return currState.normalizedTime - (int)currState.normalizedTime;
        }

        /**
         *设置不同layer的混合权重 
         */
        public void SetLayerWieght(int layerIndex, float weight)
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.SetLayerWieght Animator为null");
                return;
            }
            // Before initialization the weight is queued, and CheckLayerWeight calls back into
            // this method once isInitialized is true.
            if (!_animator.isInitialized)
            {
                SaveLayerWeight(layerIndex, weight);
                return;
            }
            // Clamps into 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
            weight = Mathf.Clamp01(weight);
           

            _animator.SetLayerWeight(layerIndex, weight);
        }
        /// <summary>
        /// 获取动作脚本
        /// </summary>
        public T GetBehaviour<T>() where T: StateMachineBehaviour
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.GetBehaviour Animator为null");
                return null;
            }
            return _animator.GetBehaviour<T>();
        }
        /// <summary>
        /// 获取动作脚本组
        /// </summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            if (_animator == null)
            {
                Debug.Log("TOneAnimator.GetBehaviours Animator为null");
                return null;
            }
            return _animator.GetBehaviours<T>();
        }

        public void Dump()
        {
            // Uses Unity's object truth test, so a destroyed Animator counts as absent; each log
            // line passes the clip as its context object.
            if (_animator)
            {
                foreach (KeyValuePair<string, AnimationClip> pair in _clipDict)
                {
                    Debug.Log(pair.Value.name, pair.Value);
                }
            }
        }

        public List<string> DumpClipNames()
        {
            List<string> clipNames = new List<string>();
            // Reads _clipDict directly, so Initialize must have built it; names come out in
            // dictionary order.
            foreach (KeyValuePair<string, AnimationClip> pair in _clipDict)
            {
                clipNames.Add(pair.Key);
            }
            return clipNames;
        }
    }
}
