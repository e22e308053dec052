using UnityEngine;
using GameInput;

namespace AlbeVex
{
    /// <summary>
    /// Registry of the running scene's main parts (HUD, hub, camera, hero, level director, ...),
    /// kept on one object that survives scene loads. The scene scripts fill it in (Headquarter in
    /// the hub, GameDirector in battle scenes, HeroLoader for the hero); a part of an unloaded
    /// scene reads as null. Every frame it also turns GameInputManager's move and shoot axes into
    /// the current hero's MoveInput, ShootInput and ShootEnter.
    /// </summary>
    public class AutoGameControl : MonoBehaviour
    {
        static AutoGameControl s_ins;

        [HideInInspector]
        public UIGamePlay uigame;
        [HideInInspector]
        public Headquarter headquarter;
        [HideInInspector]
        public VirtualCamera heroCamera;
        [HideInInspector]
        public Hero currectHero;
        /// <summary>
        /// The object carrying the scene's GameDirector (null in the hub).
        /// </summary>
        [HideInInspector]
        public GameObject actDirector;
        /// <summary>
        /// Parent of dropped loot.
        /// </summary>
        [HideInInspector]
        public Transform lootTrans;
        [HideInInspector]
        public HeroLoader heroLoader;
        /// <summary>
        /// True while a tutorial step runs (popups cannot be closed with the back key then).
        /// </summary>
        [HideInInspector]
        public bool isTutorial;

        GameObject m_autoaiming;

        /// <summary>
        /// The object carrying the scene's AssistantAiming. When none is registered, the scene's
        /// AssistantAiming is used, or one is made.
        /// </summary>
        public GameObject autoaiming
        {
            get
            {
                if (m_autoaiming == null)
                {
                    AssistantAiming aiming = FindObjectOfType<AssistantAiming>();
                    if (aiming == null)
                    {
                        aiming = new GameObject("autoaiming").AddComponent<AssistantAiming>();
                    }
                    m_autoaiming = aiming.gameObject;
                }
                return m_autoaiming;
            }
            set
            {
                m_autoaiming = value;
            }
        }

        public static AutoGameControl GetIns()
        {
            if (s_ins == null)
            {
                GameObject go = new GameObject("AutoGameControl");
                DontDestroyOnLoad(go);
                s_ins = go.AddComponent<AutoGameControl>();
            }
            return s_ins;
        }

        void Update()
        {
            FeedHeroInput();
        }

        /// <summary>
        /// Stick x/y become ground x/z, turned by the camera's yaw so that stick up points away
        /// from the camera (as the skill bars do), and are kept within length 1. The hero shoots
        /// while the shoot button is held ("PressShoot" above 0) or the shoot stick is pushed past
        /// half way. Skill aiming is written by the skill bars themselves.
        /// </summary>
        void FeedHeroInput()
        {
            Hero hero = currectHero;
            if (hero == null)
            {
                return;
            }
            float yDegree = heroCamera != null ? heroCamera.yDegree : 0f;
            Quaternion yaw = Quaternion.Euler(0f, -yDegree, 0f);

            Vector3 move = StickToGround("MoveX", "MoveY");
            Vector3 shoot = StickToGround("ShootX", "ShootY");
            hero.MoveInput = yaw * move;
            hero.ShootInput = yaw * shoot;
            hero.ShootEnter = GameInputManager.GetAxis("PressShoot") > 0f || shoot.magnitude > 0.5f;
        }

        static Vector3 StickToGround(string xname, string yname)
        {
            Vector3 v = new Vector3(GameInputManager.GetAxis(xname), 0f, GameInputManager.GetAxis(yname));
            if (v.magnitude > 1f)
            {
                v.Normalize();
            }
            return v;
        }
    }
}
