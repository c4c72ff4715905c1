// Stand-in for the Unity engine: Animator and its helper types. Parameters are kept by name and Play /
// CrossFade / SetLayerWeight are recorded; a controller only lists its clips, no clip plays, no animation event fires.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float, Int, Bool, Trigger }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public int fullPathHash;
        public float normalizedTime;
        public float length;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public abstract class StateMachineBehaviour : ScriptableObject { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, AnimatorControllerParameterType> kinds = new Dictionary<string, AnimatorControllerParameterType>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly HashSet<int> knownStates = new HashSet<int>();
        AnimatorStateInfo current;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

        // The parameters set so far.
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in kinds) list.Add(new AnimatorControllerParameter { name = kv.Key, type = kv.Value });
                return list.ToArray();
            }
        }

        // FNV-1a of the UTF-8 name: any stable hash serves, as nothing else reads it.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) h = (h ^ b) * 16777619;
            return (int)h;
        }

        void Set(string name, AnimatorControllerParameterType kind, object value) { kinds[name] = kind; values[name] = value; }
        T Get<T>(string name) { return values.TryGetValue(name, out object v) && v is T t ? t : default(T); }

        public void SetInteger(string name, int value) { Set(name, AnimatorControllerParameterType.Int, value); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { Set(name, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetBool(string name, bool value) { Set(name, AnimatorControllerParameterType.Bool, value); }
        public bool GetBool(string name) { return Get<bool>(name); }
        /// <summary>
        /// A trigger stays set until it is overwritten, whereas Unity consumes it when a transition
        /// uses it.
        /// </summary>
        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Record(StringToHash(stateName), StringToHash("Base Layer." + stateName), normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Record(stateNameHash, stateNameHash, normalizedTime); }
        /// <summary>
        /// The transition duration is ignored and the state switches at once, whereas Unity blends
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, 0f); }

        void Record(int shortHash, int fullHash, float normalizedTime)
        {
            if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime)) normalizedTime = 0f;
            knownStates.Add(shortHash);
            knownStates.Add(fullHash);
            // Here normalizedTime never advances and length is fixed at 1, unlike Unity, where
            // both follow the playing clip.
            current = new AnimatorStateInfo { shortNameHash = shortHash, fullPathHash = fullHash, normalizedTime = normalizedTime, length = 1f };
        }

        public bool HasState(int layerIndex, int stateID) { return knownStates.Contains(stateID); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return current; }
        /// <summary>
        /// This always gives the empty default here, whereas Unity fills it in during a transition.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        // Nothing to evaluate.
        public void Update(float deltaTime) { }

        /// <summary>
        /// This is always null here, whereas Unity returns the behaviour attached to the
        /// controller's states.
        /// </summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
    }
}
