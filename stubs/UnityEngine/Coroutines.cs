// Stand-in for the Unity engine: coroutine handles and the things a coroutine can yield (run by EngineLoop),
// and AsyncOperation / ResourceRequest. AsyncOperation is a plain class: loaders derive from it and set
// isDone / progress themselves.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitingOn;      // what the last yield returned
        internal int yieldFrame;        // Time.frameCount when it yielded
        internal int yieldSerial;       // the coroutine pass it yielded in (or after)
        internal Coroutine waiter;      // a coroutine that yielded this one
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }
        public virtual float progress { get; protected set; }
        public virtual bool allowSceneActivation { get; set; } = true;

        internal void SetDone() { isDone = true; progress = 1f; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
