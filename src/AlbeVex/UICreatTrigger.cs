using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// A hub NPC: while the current hero stands in its trigger it is listed on the HUD's enter bar,
    /// and the enter button (EnterCall) opens its page on the popup stack. The trigger keeps
    /// listing while the component is disabled (HeadQuarterModule.SetNpcCanUse(false)), as Unity
    /// sends trigger messages to disabled scripts; only opening the page needs it enabled.
    /// </summary>
    public class UICreatTrigger : MonoBehaviour
    {
        /// <summary>
        /// The page prefab pushed by EnterCall (UIChooseLevel, UIEquipShop, UIChooseActor, ...).
        /// None for an object that is only listed, so that its own EnterCall answers the enter
        /// button (a kickable ExplosiveObj).
        /// </summary>
        public GameObject uipage;
        /// <summary>
        /// Radius of the trigger sphere added when the object has no trigger collider of its own.
        /// </summary>
        public float enterRange = 2f;

        private bool m_listed;

        void Awake()
        {
            bool hastrigger = false;
            foreach (Collider c in GetComponents<Collider>())
            {
                if (c.isTrigger)
                {
                    hastrigger = true;
                }
            }
            if (!hastrigger)
            {
                SphereCollider sc = gameObject.AddComponent<SphereCollider>();
                sc.isTrigger = true;
                sc.radius = enterRange;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (IsHero(other))
            {
                List();
            }
        }

        /// <summary>
        /// Lists again after the enter bar was cleared (a hero change) while the hero stays inside.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            if (IsHero(other))
            {
                List();
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (IsHero(other))
            {
                Unlist();
            }
        }

        /// <summary>
        /// A hidden NPC leaves the enter bar; physics sends no exit to an inactive object.
        /// </summary>
        void OnDisable()
        {
            Unlist();
        }

        /// <summary>
        /// Opens this NPC's page, unless the NPC is hidden or not usable yet, or a page is already
        /// open.
        /// </summary>
        public void EnterCall()
        {
            if (!enabled || !gameObject.activeInHierarchy || uipage == null)
            {
                return;
            }
            UIGamePlay uigame = AutoGameControl.GetIns().uigame;
            if (uigame == null || uigame.GetTopUI() != null)
            {
                return;
            }
            uigame.PushUI(uipage);
        }

        bool IsHero(Collider other)
        {
            if (other == null)
            {
                return false;
            }
            Hero hero = other.GetComponentInParent<Hero>();
            return hero != null && hero == AutoGameControl.GetIns().currectHero;
        }

        void List()
        {
            UIGamePlay uigame = AutoGameControl.GetIns().uigame;
            if (uigame != null && uigame.enterBar != null)
            {
                uigame.enterBar.AddEnterObject(gameObject);
                m_listed = true;
            }
        }

        void Unlist()
        {
            if (!m_listed)
            {
                return;
            }
            m_listed = false;
            UIGamePlay uigame = AutoGameControl.GetIns().uigame;
            if (uigame != null && uigame.enterBar != null)
            {
                uigame.enterBar.RemoveEnterObject(gameObject);
            }
        }
    }
}
