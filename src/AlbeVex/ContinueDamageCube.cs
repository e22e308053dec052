/*
 * Damages actors standing in the area. Hero or Monster objects that enter are appended to two
 * parallel lists, one of objects and one of timers. Update drops destroyed or dead entries, then
 * calls CreatDamage for each object whose timer exceeds damageDelay. With a positive stayTime the
 * area removes itself after that many seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AlbeVex
{

    public class ContinueDamageCube : MonoBehaviour
    {
        /// <summary>
        /// Index i here and in m_objDamageDelayList refer to the same object, so every add and
        /// remove touches both.
        /// </summary>
        private List<GameObject> m_triggerObjList;
        private List<float> m_objDamageDelayList;
        public GameObject damage;
        public GameObject damagehit;
        /// <summary>
        /// Fraction of the target's Hp attribute dealt per hit, with its Defence added on top.
        /// </summary>
        public float damageValue;
        public float damageDelay;
        public float stayTime = -1;
        void Start()
        {
            m_triggerObjList = new List<GameObject>();
            m_triggerObjList.Clear();
            m_objDamageDelayList = new List<float>();
            m_objDamageDelayList.Clear();
            if (stayTime > 0) { StartCoroutine("DestroySelf", stayTime); }
        }
        private IEnumerator DestroySelf(float staytime)
        {
            yield return new WaitForSeconds(staytime);
            // Particle children are stopped and every child is destroyed 1 s later. They are
            // detached first so destroying this object does not take them at once.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                {
                    transform.GetChild(i).GetComponent<ParticleSystem>().Stop(true);
                }
                Destroy(transform.GetChild(i).gameObject, 1f);
            }
            transform.DetachChildren();
            Destroy(gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Hero") || other.gameObject.layer == LayerMask.NameToLayer("Monster"))
            {
                if (!m_triggerObjList.Contains(other.gameObject))
                {
                    m_triggerObjList.Add(other.gameObject);
                    // The timer starts at damageDelay, so the first hit lands on the next frame
                    // rather than after a full wait.
                    m_objDamageDelayList.Add(damageDelay);
                }
            }
        }

        void CreatDamage(GameObject obj)
        {
            if (damagehit != null)
            {
                GameObject damageEF = GameObject.Instantiate(damagehit, obj.transform);
                damageEF.transform.position = obj.transform.position + new Vector3(0, obj.GetComponent<CapsuleCollider>().height, 0);
                GameObject.Destroy(damageEF, 2f);
            }
            AttackData adata = new AttackData();
            adata.attacker = gameObject;
            adata.attackLayer = gameObject.layer;
            adata.beAttacker = obj;
            adata.attackPos = transform.position;
            // Example: Hp 1000, damageValue 0.05 and Defence 20 give 1000 * 0.05 + 20 = 70 per
            // hit. The target needs both ActorBase and CapsuleCollider.
            adata.damageValue = obj.GetComponent<ActorBase>().GetActorAttribute(AttType.Hp) * damageValue + obj.GetComponent<ActorBase>().GetActorAttribute(AttType.Defence);
            adata.damageRate = 1f;
            adata.cri = 0;
            adata.cridmg = 0;
            adata.range = 0;
            adata.attackVector = new Vector3();
            adata.damageObj = damage.GetComponent<DamageBase>();
            DamageManager.GetIns().AddDamage(adata);
        }
        private void OnTriggerStay(Collider other)
        {

        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Hero") || other.gameObject.layer == LayerMask.NameToLayer("Monster") || other.gameObject.layer == LayerMask.NameToLayer("Vir_hero"))
            {
                int i = 0;
                // Removes every matching entry, advancing only when nothing was removed, so both
                // lists stay aligned.
                while (i < m_triggerObjList.Count)
                {
                    if (m_triggerObjList[i] == other.gameObject)
                    {
                        m_triggerObjList.RemoveAt(i);
                        m_objDamageDelayList.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        void Update()
        {
            // Pruning runs first so the damage pass sees no destroyed or already-dead objects;
            // objects without ActorBase are kept.
            int i = 0;
            while (i < m_triggerObjList.Count)
            {
                if (m_triggerObjList[i] == null)
                {
                    m_triggerObjList.RemoveAt(i);
                    m_objDamageDelayList.RemoveAt(i);
                    continue;
                }
                if (m_triggerObjList[i].GetComponent<ActorBase>() != null)
                {
                    if (m_triggerObjList[i].GetComponent<ActorBase>().isDead)
                    {
                        m_triggerObjList.RemoveAt(i);
                        m_objDamageDelayList.RemoveAt(i);
                        continue;
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    i++;
                }
            }

            for (int j = 0; j < m_objDamageDelayList.Count; j++)
            {
                m_objDamageDelayList[j] += Time.deltaTime;
                // Example: damageDelay 0.5 and a timer of 0.49 plus a 0.02 frame give 0.51. That
                // is one hit, with 0.01 carried over, so the rhythm stays steady and each object
                // takes at most one hit per frame.
                if (m_objDamageDelayList[j] > damageDelay)
                {
                    m_objDamageDelayList[j] -= damageDelay;
                    CreatDamage(m_triggerObjList[j]);
                }
            }
        }
    }
}
