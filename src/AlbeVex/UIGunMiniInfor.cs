/*
 * Slides a small gun info panel up from below its anchor when a gun is shown, and snaps it back
 * down when it is hidden; the attached UIGunModule draws the panel's content. Awake must run
 * first, because it records the layout position that both show and hide use.
 */
using UnityEngine;
using DG.Tweening;
namespace AlbeVex
{
    public class UIGunMiniInfor:MonoBehaviour
    {
        public UIGunModule gunmodule;
        private Vector3 showpos;
        private Vector3 hidepos;
        private Tweener tw;
        private GameObject m_gun;
        private GunData m_wp;
        private void Awake()
        {
            showpos = gameObject.GetComponent<RectTransform>().anchoredPosition3D;
            // The hidden spot sits one panel height below the anchor, so a panel 200 tall rests at
            // y = -200 until it is shown.
            hidepos = new Vector3(showpos.x, -gameObject.GetComponent<RectTransform>().sizeDelta.y, showpos.z);
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = hidepos;
        }
        public void ShowMiniGunInfor(GunData wp)
        {
            if (tw != null)
            {
                // Finishing the previous slide first keeps two tweens from moving the panel at the
                // same time.
                tw.Complete();
            }
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = hidepos;
            tw = gameObject.GetComponent<RectTransform>().DOAnchorPos3D(showpos, 0.5f).SetEase(Ease.InOutBack);
            m_wp = wp;
            gunmodule.SetGunInfor(wp, false);
        }
        public void SetInforColor()
        {
        }
        public void HideMiniGunInfor()
        {
            if (tw != null)
            {
                tw.Complete();
            }
            m_gun = null;
            m_wp = null;
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = hidepos;
        }
    }
}
