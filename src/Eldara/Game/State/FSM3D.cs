/*
 * Finite state machine component for an actor. States are registered by integer ID and receive the
 * machine and actor through Initialize. A switch exits the current state before entering the next.
 * The current state's Update is driven from the Tick loop between OnAdded and OnRemoved.
 */
using System.Collections.Generic;
using Eldara.Game.Sprite;
using UnityEngine;

namespace Eldara.Game.State
{
    public class FSM3D : SpriteComp
    {
        protected GStateV3 currState;
        private Dictionary<int, GStateV3> stateDict;
        private TActor _baseSprite;
        public bool debugSwitchState;

        public FSM3D()
        {
        }

        /// <summary>
        /// Must run before AddState, FindState or RemoveState, because those use stateDict. Calling
        /// it again discards every registered state.
        /// </summary>
        public void Setup(TActor p_sprite)
        {
            this.stateDict = new Dictionary<int, GStateV3>();
            this._baseSprite = p_sprite;
        }

        private void Update()
        {
            if (currState != null)
                currState.Update();
        }

        public GStateV3 CurrState()
        {
            return currState;
        }

        /// <summary>
        /// A duplicate ID throws UnityException. Otherwise the state is stored, Initialize binds it
        /// to this machine and actor, and then OnRegister runs.
        /// </summary>
        public void AddState(GStateV3 s)
        {
            if (FindState(s.ID) != null)
            {
                throw new UnityException("!!FSM.AddState已经有此ID的状态，禁止重复添加!!hasStateID:" + s.ID);
            }
            stateDict[s.ID] = s;
            s.Initialize(this, this._baseSprite);
            s.OnRegister();
        }

        public GStateV3 FindState(int stateID)
        {
            if (stateDict.ContainsKey(stateID))
                return stateDict[stateID];
            else
                return null;
        }

        /// <summary>
        /// Does not exit the state or clear currState, even when the removed state is the current
        /// one.
        /// </summary>
        public void RemoveState(int stateID)
        {
            if (stateDict.ContainsKey(stateID))
                stateDict.Remove(stateID);
        }

        /// <summary>
        /// Exit always runs first and receives the target ID. If the target is unknown, an error is
        /// logged and currState keeps pointing at the state just exited. Switching to the current
        /// ID exits that state and re-enters it.
        /// </summary>
        public void SwitchState(int stateID, object info = null, object exit_info = null)
        {
            if (debugSwitchState && this._baseSprite != null)
            {
                Debug.LogError(this._baseSprite.gameObject.name + ".FSM.SwitchState:", (currState == null ? 0 : currState.ID), "->", stateID, "time:" + Time.realtimeSinceStartup);
            }

            if (currState != null)
                currState.Exit(stateID, exit_info);
            var nextState = this.FindState(stateID);
            if (nextState != null)
            {
                currState = nextState;
                currState.Enter(info);
            }
            else
            {
                if (this._baseSprite != null)
                {
                    Debug.LogError("!!FSM.SwitchState,nextState=null " + stateID + " " + this._baseSprite.gameObject.name);
                }
            }
        }

        public GStateV3 GetCurrState()
        {
            return currState;
        }

        /// <summary>
        /// Returns 0 when no state has been entered yet.
        /// </summary>
        public int GetCurrStateID()
        {
            if (currState != null)
                return currState.ID;

            return 0;
        }

        public bool IsCurrStateID(int stateID)
        {
            if (currState == null)
                return false;

            return currState.ID == stateID;
        }

        public List<GStateV3> GetAllStates()
        {
            if (this.stateDict == null)
                return new List<GStateV3>();

            return new List<GStateV3>(this.stateDict.Values);
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy as GetAllStates does, so changes made by
        /// callers affect the machine.
        /// </summary>
        public Dictionary<int, GStateV3> GetAllStatesDic()
        {
            return this.stateDict;
        }

        public override void OnAdded()
        {
            Tick.AddUpdate(Update);
        }

        public override void OnRemoved()
        {
            Tick.RemoveUpdate(Update);
        }
    }
}
