/*
 * Filters Unity trigger messages on this object's collider by the other collider's tag and
 * forwards them to one externally set callback; only the collision tag produces an event.
 */
using UnityEngine;
using System;

namespace Eldara.Engine.Comp
{
    public class ContactTriggerComp : MonoBehaviour
    {
        private const string Water = "Water";

        #region 状态机基础
        public enum ContactTriggerEnum : int { NONE, Collision }

        #endregion
        #region 外部基础函数
        /// <summary>
        /// 设置碰撞的回调函数
        /// </summary>
        /// <param name="callback">功能性的回调函数</param>
        public void SetContactTriggerCallback(Action<ContactTriggerEnum, bool, GameObject> callback)
        {
            // Replaces any earlier callback, so only one listener is kept, and passing null
            // silences events.
            contact_trigger_action = callback;
        }

        private void ContactTriggerCallback(ContactTriggerEnum type, bool isEnter, GameObject otherGo)
        {
            if (contact_trigger_action != null)
            {
                contact_trigger_action(type, isEnter, otherGo);
            }
        }
        #endregion

        #region 内部数据
        private Action<ContactTriggerEnum, bool, GameObject> contact_trigger_action;
        #endregion
        #region 内部操作

        /// <summary>
        /// Entering reports the other GameObject, and colliders with any other tag are ignored.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {

            if (other == null || other.transform == null)
                return;
            var type = GetContactType(other);
            if (type != ContactTriggerEnum.NONE)
                ContactTriggerCallback(type, true, other.gameObject);

        }

        /// <summary>
        /// Exit passes null instead of the other GameObject, so a callback must not rely on that
        /// argument when isEnter is false.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {

            if (other == null || other.transform == null)
                return;
            ContactTriggerEnum type = GetContactType(other);
            if (type != ContactTriggerEnum.NONE)
                ContactTriggerCallback(type, false, null);

        }
        #endregion

        /// <summary>
        ///  根据物体的不同类型返回交互的类型
        /// </summary>
        /// <param name="other">物体碰撞体</param>
        /// <returns>交互类型</returns>
        private ContactTriggerEnum GetContactType(Collider other)
        {
            if (other == null || other.transform == null)
                return ContactTriggerEnum.NONE;
            // TagEnum.Collision must be a constant string to serve as a case label. Every other
            // tag maps to NONE, which suppresses the callback.
            switch (other.tag)
            {
                case TagEnum.Collision:
                    return ContactTriggerEnum.Collision;
                default:
                    return ContactTriggerEnum.NONE;
            }
        }
    }
}
