/*
 * Fills one gun card: its icon, localized name, plus and base level, a board sprite and star icons
 * chosen by star level, up to two skill icons, and a flashing upgrade marker while the plus level
 * is below its maximum. A click reports the card's index to the owning page by message, and a
 * press plays a sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
namespace AlbeVex
{
    public class UIGunModule : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
    {
        public GameObject gunui;
        /// <summary>
        /// Position of this card in the owning list, sent back on click; the list page assigns it.
        /// </summary>
        [HideInInspector]
        public int index;
        public AudioClip pressound;
        public Image selectpic;//选择
        public Image icon;
        public Text gunname;//名字
        public Text gunleve;//级别
        public Text baselevel;
        public Image equeppic;//已装备
        public Image skill1;//技能1
        public Image skill2;//技能2
        public Image addlevelpic;//升级闪动
        public Sprite[] boardpic;
        public Image[] gunstars;//枪的星级
        public void SetGunInfor(GunData wp, bool equep)
        {
            equeppic.gameObject.SetActive(equep);
            icon.sprite = wp.GetGunObj().GetComponent<GunAttribute>().icon;
            gunname.text = TextConfig.GetIns().GetText(wp.GunNameID);
            gunleve.text = "+" + wp.gunPlusLevel;
            baselevel.text = "Lv." + wp.gunBaseLevel;
            // The board sprite is picked by star level, so boardpic needs an entry for every star
            // level a gun can have.
            GetComponent<Image>().sprite = boardpic[wp.gunStarsLevel];
            if (wp.gunPlusLevel < wp.MaxPlusLevel)
            {
                addlevelpic.gameObject.SetActive(true);
                // Stopping any earlier loop before starting a new one keeps repeated refreshes
                // from stacking fades; the marker then fades between full and 0.3 alpha every half
                // second, with no end.
                addlevelpic.DOKill();
                addlevelpic.color = Color.white;
                addlevelpic.DOColor(new Color(1, 1, 1, 0.3f), 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                addlevelpic.gameObject.SetActive(false);
            }
            for (int i = 0; i < gunstars.Length; i++)
            {
                // Star levels count from zero here: a gun at star level 2 lights icons 0, 1 and 2.
                if (i <= wp.gunStarsLevel)
                {
                    gunstars[i].gameObject.SetActive(true);
                }
                else
                {
                    gunstars[i].gameObject.SetActive(false);
                }
            }
            if (wp.gunSkillList.Count > 0)
            {
                skill1.gameObject.SetActive(true);
                skill1.sprite = SkillConfig.GetIns().skillList[wp.gunSkillList[0]].GetComponent<SkillBase>().icon;
            }
            else
            {
                skill1.gameObject.SetActive(false);
            }
            if (wp.gunSkillList.Count > 1)
            {
                skill2.gameObject.SetActive(true);
                skill2.sprite = SkillConfig.GetIns().skillList[wp.gunSkillList[1]].GetComponent<SkillBase>().icon;
            }
            else
            {
                skill2.gameObject.SetActive(false);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // SendMessage calls a method named ChooseWeapon on gunui's components and passes this
            // card's index.
            gunui.SendMessage("ChooseWeapon", index);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            GameSound.GetIns().PlaySound(pressound);
        }
    }
}
