/*
 * Shows a compact gun card: the icon from the gun's prefab, up to two of its skill icons from the
 * global skill table, and a frame sprite chosen from board by the gun's GunQuelty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex {
    public class UIStartGunMini : MonoBehaviour
    {
        public Sprite[] board;
        public Image icon;
        public Image skill1;
        public Image skill2;

        public void SetWeapon(GunData wp)
        {
            GameObject obj = wp.GetGunObj();
            icon.sprite = obj.GetComponent<GunAttribute>().icon;
            // Each skill slot is hidden when the gun has too few skills to fill it; skills past
            // the second are not shown.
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
            GetComponent<Image>().sprite = board[wp.GunQuelty];
        }
    }
}
