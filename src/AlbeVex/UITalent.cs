/*
 * Shows one talent's icon with its current and maximum level, and passes a click on it to the
 * owning attribute screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace AlbeVex
{
    public class UITalent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public AudioClip pressSound;
        public Image icon;
        public Text currectlv;
        public Text maxLv;
        public AttriButeData attbd;
        [HideInInspector]
        public UIAttribute uiatt;

        public void SetTalent(AttriButeData abd)
        {
            attbd = abd;
            icon.sprite = abd.icon;
            // Level 3 of 5, for example, shows "3" and "/5".
            currectlv.text = "" + abd.currectLevel;
            maxLv.text = "/" + abd.maxLevel;
        }

        /// <summary>
        /// uiatt is hidden from the inspector, so whoever creates this item must assign it before a
        /// click.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            uiatt.ChooseTalent(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            GameSound.GetIns().PlaySound(pressSound);
        }
    }
}
