/*
 * Slows objects entering the trigger by sending AddMoveBuff a MoveSpeed multiplier of friction. It
 * keeps each sent buff so it can reset buffTime to 1 on re-entry and set it to 0 on exit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeVex
{
    public class FrictionCube : MonoBehaviour
    {
        public float friction = 0.5f;
        /// <summary>
        /// Holds the very ActorBuff instance sent to each object, so later edits to its buffTime
        /// reach a receiver that keeps that reference.
        /// </summary>
        private Dictionary<GameObject, ActorBuff> m_list;
        void Awake()
        {
            m_list = new Dictionary<GameObject, ActorBuff>();
            m_list.Clear();
        }
        private void OnTriggerEnter(Collider other)
        {
            if (!m_list.ContainsKey(other.gameObject))
            {
                ActorBuff buffData = new ActorBuff();
                buffData.damageobj = this.gameObject;
                buffData.atttype = AttType.MoveSpeed;
                buffData.addtype = AddType.Mul;
                // With AddType.Mul, a friction of 0.5 gives a 0.5 multiplier on MoveSpeed.
                buffData.value = friction;
                buffData.buffTime = 1;
                other.gameObject.SendMessage("AddMoveBuff", buffData, SendMessageOptions.DontRequireReceiver);
                m_list.Add(other.gameObject, buffData);
            }
            else
            {
                m_list[other.gameObject].buffTime = 1;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (m_list.ContainsKey(other.gameObject))
            {
                m_list[other.gameObject].buffTime = 0;
                m_list.Remove(other.gameObject);
            }
        }
    }
}
