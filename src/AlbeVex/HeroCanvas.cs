using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The hero's own HUD pieces: the clip bar, the aim marker on the floor and, while a drag-aimed
    /// skill is held, the skill's range circle and direction arrow, all placed at the hero.
    /// </summary>
    public class HeroCanvas : MonoBehaviour
    {
        public UIClipsBar clipsbar;
        /// <summary>
        /// Arrow toward the skill's aim; a model of length 1 along its local z.
        /// </summary>
        public GameObject skillArrow;
        /// <summary>
        /// Circle of the skill's reach; a model of diameter 1 on the ground plane.
        /// </summary>
        public GameObject skillRange;
        /// <summary>
        /// Optional floor marker pointing where the hero aims.
        /// </summary>
        public Transform shootArrow;

        [System.NonSerialized]
        private Transform m_actor;
        [System.NonSerialized]
        private Vector3 m_shootDir;

        void Start()
        {
            LinkClipsBar();
        }

        void Update()
        {
            LinkClipsBar();
        }

        /// <summary>
        /// The clip bar calls back into the battle HUD's hero when a reload ends, so it needs the HUD.
        /// </summary>
        void LinkClipsBar()
        {
            if (clipsbar != null && clipsbar.uigameplay == null)
            {
                AutoGameControl control = AutoGameControl.GetIns();
                if (control != null)
                {
                    clipsbar.uigameplay = control.uigame;
                }
            }
        }

        /// <summary>
        /// Called every frame by Hero with its transform and aim direction: the aim marker follows
        /// the hero and turns to the aim on the ground plane.
        /// </summary>
        public void SetShootDir(Transform actor, Vector3 dir)
        {
            m_actor = actor;
            m_shootDir = dir;
            m_shootDir.y = 0;
            if (shootArrow != null && actor != null)
            {
                shootArrow.position = actor.position + new Vector3(0, 0.05f, 0);
                if (m_shootDir.magnitude > 0.001f)
                {
                    shootArrow.rotation = Quaternion.LookRotation(m_shootDir);
                }
            }
        }

        /// <summary>
        /// Centres the range circle on the hero, sized to the skill's reach (radius range).
        /// </summary>
        public void ShowSkillRange(float range)
        {
            if (skillRange == null)
            {
                return;
            }
            if (m_actor != null)
            {
                skillRange.transform.position = m_actor.position + new Vector3(0, 0.05f, 0);
            }
            skillRange.transform.rotation = Quaternion.identity;
            skillRange.transform.localScale = new Vector3(range * 2, 1, range * 2);
        }

        /// <summary>
        /// Lays the arrow from the hero along dir (flattened), as long as the skill's reach.
        /// </summary>
        public void ShowSkillArrow(float range, Vector3 dir)
        {
            if (skillArrow == null)
            {
                return;
            }
            if (m_actor != null)
            {
                skillArrow.transform.position = m_actor.position + new Vector3(0, 0.05f, 0);
            }
            Vector3 flat = dir;
            flat.y = 0;
            if (flat.magnitude > 0.001f)
            {
                skillArrow.transform.rotation = Quaternion.LookRotation(flat);
            }
            skillArrow.transform.localScale = new Vector3(1, 1, range);
        }
    }
}
