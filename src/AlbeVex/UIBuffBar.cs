using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// A buff timer floating over a world target (its own Image is the fill that UIGamePlay.ShowBuff
    /// tweens, icon shows the buff). It follows the target each frame and removes itself when the
    /// target is gone.
    /// </summary>
    public class UIBuffBar : MonoBehaviour
    {
        public Image icon;
        /// <summary>
        /// UI units above the target's screen point.
        /// </summary>
        public float addh = 120f;

        [HideInInspector]
        public GameObject m_target;

        private bool m_following;

        /// <summary>
        /// Only a bar that has followed a target removes itself, so the HUD's template stays.
        /// </summary>
        void LateUpdate()
        {
            if (m_target != null)
            {
                UpdatePosition();
            }
            else if (m_following)
            {
                Destroy(gameObject);
            }
        }

        public void UpdatePosition()
        {
            if (m_target == null)
            {
                return;
            }
            m_following = true;
            Vector3 screenpos = AutoGameControl.GetIns().heroCamera.mycamera.WorldToScreenPoint(m_target.transform.position);
            Vector2 pos = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenpos, AutoGameControl.GetIns().uigame.uicamera, out pos);
            GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(0, addh);
        }
    }
}
