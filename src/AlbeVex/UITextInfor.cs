/*
 * A notice bar that slides up from below into its layout position, showing an icon and a message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace AlbeVex
{
    public class UITextInfor : MonoBehaviour
    {
        public Sprite defaultpic;
        public Image icon;
        public Text infor;
        Vector3 showpos;
        Vector3 hidepos;
        /// <summary>
        /// The shown spot is the bar's layout position. The hidden spot keeps x and sets y to minus
        /// the bar's own height. The bar starts hidden.
        /// </summary>
        private void Awake()
        {
            showpos = GetComponent<RectTransform>().anchoredPosition3D;
            hidepos = new Vector3(showpos.x, -GetComponent<RectTransform>().sizeDelta.y, showpos.z);
            GetComponent<RectTransform>().anchoredPosition3D = hidepos;
        }
        Tweener tw;
        /// <summary>
        /// Any running slide is completed first, so the new one starts cleanly from the hidden
        /// spot. A null icon falls back to defaultpic. SetUpdate(true) lets the half-second slide
        /// run while time scale is zero.
        /// </summary>
        public void ShowTextInfor(Sprite iconpic, string inforstr)
        {
            if (tw != null)
            {
                tw.Complete();
            }
            if (iconpic != null)
            {
                icon.sprite = iconpic;
            }
            else
            {
                icon.sprite = defaultpic ;
            }
            infor.text = inforstr;
            GetComponent<RectTransform>().anchoredPosition3D = hidepos;
            tw = GetComponent<RectTransform>().DOAnchorPos3D(showpos, 0.5f).SetEase(Ease.InOutBack).SetUpdate(true);
        }
        public void HideTextInfor()
        {
            if (tw != null)
            {
                tw.Complete();
            }
            GetComponent<RectTransform>().anchoredPosition3D = hidepos;
        }
    }
}
