using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Base of the self-running map triggers (monster waves, tutorial stations, push crates, loot,
    /// ...). Every frame TriggerCheck tests three condition masks against the trigger's state and
    /// calls TriggerTurnOn, TriggerTurnOff and TriggerDestroy. A mask holds when every one of its
    /// bits holds; a mask of 0 never holds. Bits:
    /// 1 the hero is inside this object's trigger collider, 2 the hero is outside it, 4 the hero
    /// has stayed inside for at least one physics step, 8 the hold node is empty, 16 the child node
    /// is empty, 128 the trigger has been turned on, 512 it has been turned off. Any other bit
    /// (for example 64) never holds, so such a mask waits until a script replaces it.
    /// Turn-on is tested while the trigger is off, turn-off while it is on, destroy at any time
    /// and only once.
    /// </summary>
    public abstract class AutoTriggerBase : MonoBehaviour
    {
        public const int HeroInside = 1;
        public const int HeroOutside = 2;
        public const int HeroStay = 4;
        public const int HoldEmpty = 8;
        public const int ChildEmpty = 16;
        public const int WasTurnedOn = 128;
        public const int WasTurnedOff = 512;
        const int KnownBits = HeroInside | HeroOutside | HeroStay | HoldEmpty | ChildEmpty | WasTurnedOn | WasTurnedOff;

        public int triggerTurnOn = HeroInside;
        public int triggerTurnOff = 0;
        public int triggerDestroy = 0;

        /// <summary>
        /// Node for the objects this trigger is waiting on (spawned monsters, placed crates, waves
        /// of the next level); the ChildEmpty bit tests it.
        /// </summary>
        [HideInInspector]
        public Transform child;

        /// <summary>
        /// Node for objects still in play (crates not yet placed); the HoldEmpty bit tests it.
        /// </summary>
        protected Transform hold;

        /// <summary>
        /// Node for scenery that belongs to the trigger and never counts for a condition.
        /// </summary>
        protected Transform staticObj;

        /// <summary>
        /// The hero that set the trigger off (or the current hero when the trigger fired without
        /// one).
        /// </summary>
        protected GameObject triggerObj;

        readonly HashSet<Collider> m_heroColliders = new HashSet<Collider>();
        bool m_heroStayed;
        bool m_isOn;
        bool m_wasOn;
        bool m_wasOff;
        bool m_destroyed;

        void Awake()
        {
            child = GetNode(child, "child");
            hold = GetNode(hold, "hold");
            staticObj = GetNode(staticObj, "static");
            InitData();
        }

        void Start()
        {
            StartLoad();
        }

        void Update()
        {
            TriggerCheck();
        }

        void OnDisable()
        {
            // An inactive trigger gets no exit messages, so it forgets who was inside.
            m_heroColliders.Clear();
            m_heroStayed = false;
        }

        /// <summary>
        /// Sets the condition masks (and any lists the trigger needs). Runs in Awake.
        /// </summary>
        public virtual void InitData()
        {
        }

        /// <summary>
        /// Builds the trigger's scene content. Runs in Start, after the creator has set the fields.
        /// </summary>
        public virtual void StartLoad()
        {
        }

        public abstract void TriggerTurnOn();

        public virtual void TriggerTurnOff()
        {
        }

        public virtual void TriggerDestroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Extra gate for turning on, checked after the turn-on mask holds.
        /// </summary>
        protected virtual bool CanTurnOn()
        {
            return true;
        }

        /// <summary>
        /// Tests the masks and fires the callbacks. Subclasses with their own Update call it there.
        /// </summary>
        protected void TriggerCheck()
        {
            if (m_destroyed)
            {
                return;
            }
            if (!m_isOn)
            {
                if (Holds(triggerTurnOn) && CanTurnOn())
                {
                    m_isOn = true;
                    m_wasOn = true;
                    if (triggerObj == null && AutoGameControl.GetIns().currectHero != null)
                    {
                        triggerObj = AutoGameControl.GetIns().currectHero.gameObject;
                    }
                    TriggerTurnOn();
                }
            }
            else if (Holds(triggerTurnOff))
            {
                m_isOn = false;
                m_wasOff = true;
                TriggerTurnOff();
            }
            if (!m_destroyed && Holds(triggerDestroy))
            {
                m_destroyed = true;
                TriggerDestroy();
            }
        }

        bool Holds(int mask)
        {
            if (mask == 0 || (mask & ~KnownBits) != 0)
            {
                return false;
            }
            bool inside = IsHeroInside();
            if ((mask & HeroInside) != 0 && !inside)
            {
                return false;
            }
            if ((mask & HeroOutside) != 0 && inside)
            {
                return false;
            }
            if ((mask & HeroStay) != 0 && !(inside && m_heroStayed))
            {
                return false;
            }
            if ((mask & HoldEmpty) != 0 && hold != null && hold.childCount > 0)
            {
                return false;
            }
            if ((mask & ChildEmpty) != 0 && child != null && child.childCount > 0)
            {
                return false;
            }
            if ((mask & WasTurnedOn) != 0 && !m_wasOn)
            {
                return false;
            }
            if ((mask & WasTurnedOff) != 0 && !m_wasOff)
            {
                return false;
            }
            return true;
        }

        bool IsHeroInside()
        {
            m_heroColliders.RemoveWhere(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
            if (m_heroColliders.Count == 0)
            {
                m_heroStayed = false;
                return false;
            }
            return true;
        }

        void OnTriggerEnter(Collider other)
        {
            Hero hero = HeroOf(other);
            if (hero != null)
            {
                m_heroColliders.Add(other);
                triggerObj = hero.gameObject;
            }
        }

        void OnTriggerStay(Collider other)
        {
            Hero hero = HeroOf(other);
            if (hero != null)
            {
                m_heroColliders.Add(other);
                m_heroStayed = true;
                triggerObj = hero.gameObject;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (m_heroColliders.Remove(other) && m_heroColliders.Count == 0)
            {
                m_heroStayed = false;
            }
        }

        /// <summary>
        /// The hero a collider belongs to: the current hero once one is registered, else any hero
        /// (display heroes in menus never count).
        /// </summary>
        static Hero HeroOf(Collider other)
        {
            if (other == null)
            {
                return null;
            }
            Hero hero = other.GetComponentInParent<Hero>();
            if (hero == null)
            {
                return null;
            }
            Hero current = AutoGameControl.GetIns().currectHero;
            if (current != null && current != hero)
            {
                return null;
            }
            return hero;
        }

        Transform GetNode(Transform node, string nodeName)
        {
            if (node != null)
            {
                return node;
            }
            node = transform.Find(nodeName);
            if (node == null)
            {
                node = new GameObject(nodeName).transform;
                node.SetParent(transform, false);
                node.localPosition = Vector3.zero;
                node.localRotation = Quaternion.identity;
                node.localScale = new Vector3(1f, 1f, 1f);
            }
            return node;
        }
    }
}
