/*
 * Fills a gun info panel from a GunData: level text, description, attribute lines for the current
 * star level and up to two skills. SetHightLightColor then compares those attributes with another
 * GunData's star level. It needs SetGunInfor to have run first, because it reads m_gun and
 * m_gundeslist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGunInfor : MonoBehaviour
    {
        public Image[] skilllist;
        public Image[] skillicon;
        public Text[] skillname;
        public Text[] skilldes;

        public Text gundes;

        public Text currectlv;
        public Text maxlv;

        public Text dpstext;
        public Text damagetext;
        public Text shootspeedtext;
        public Text shootnumbertext;
        public Text cliptext;
        public Text reloadtext;
        public Text roundtext;

        public Text[] attributeList;
        public Text[] updateattList;

        /// <summary>
        /// m_gun holds the gun prefab returned by GetGunObj, not an instance.
        /// </summary>
        private GunData m_weapon;
        private GameObject m_gun;

        /// <summary>
        /// Attribute list at the current star level, kept for SetHightLightColor.
        /// </summary>
        private List<GunDes> m_gundeslist;

        public void SetGunInfor(GunData wp)
        {
            m_weapon = wp;
            currectlv.text = string.Empty + m_weapon.gunBaseLevel;
            // Example: plus level 2 of a maximum of 5 reads "+2/5".
            maxlv.text = "+" + m_weapon.gunPlusLevel + "/" + m_weapon.MaxPlusLevel;

            m_gun = wp.GetGunObj();

            gundes.text = TextConfig.GetIns().GetText(m_weapon.GunDesID);
            m_gundeslist = m_gun.GetComponent<GunAttribute>().GetGunAttibuteList(wp.gunStarsLevel);
            // Lines beyond the attribute count are blanked.
            for(int i = 0; i < attributeList.Length; i++)
            {
                if(i < m_gundeslist.Count)
                {
                    attributeList[i].text = m_gundeslist[i].name + " : " + m_gundeslist[i].valuestr;
                    attributeList[i].color = Color.white;
                }
                else
                {
                    attributeList[i].text = string.Empty;
                }
            }

            // Every skill row is hidden first, then at most the first two are filled. Each lookup
            // indexes SkillConfig.skillList by the skill id.
            for (int i = 0; i < skilllist.Length; i++)
            {
                skilllist[i].gameObject.SetActive(false);
            }

            if (m_weapon.gunSkillList.Count > 0)
            {
                skilllist[0].gameObject.SetActive(true);
                skillicon[0].sprite = SkillConfig.GetIns().skillList[m_weapon.gunSkillList[0]].GetComponent<SkillBase>().icon;
                skillname[0].text = TextConfig.GetIns().GetText(SkillConfig.GetIns().skillList[m_weapon.gunSkillList[0]].GetComponent<SkillBase>().skillName);
                skilldes[0].text = TextConfig.GetIns().GetText(SkillConfig.GetIns().skillList[m_weapon.gunSkillList[0]].GetComponent<SkillBase>().skillDes);
            }
            if (m_weapon.gunSkillList.Count > 1)
            {
                skilllist[1].gameObject.SetActive(true);
                skillicon[1].sprite = SkillConfig.GetIns().skillList[m_weapon.gunSkillList[1]].GetComponent<SkillBase>().icon;
                skillname[1].text = TextConfig.GetIns().GetText(SkillConfig.GetIns().skillList[m_weapon.gunSkillList[1]].GetComponent<SkillBase>().skillName);
                skilldes[1].text = TextConfig.GetIns().GetText(SkillConfig.GetIns().skillList[m_weapon.gunSkillList[1]].GetComponent<SkillBase>().skillDes);
            }
        }

        /// <summary>
        /// Writes "-&gt;" and the value at old's star level beside each attribute, in green when
        /// the value at the current level is lower. The loop is bounded by attributeList but writes
        /// to updateattList. oldlist must have at least as many entries as m_gundeslist.
        /// </summary>
        public void SetHightLightColor(GunData old)
        {
            List<GunDes> oldlist = m_gun.GetComponent<GunAttribute>().GetGunAttibuteList(old.gunStarsLevel);
            for (int i = 0; i < attributeList.Length; i++)
            {
                if (i < m_gundeslist.Count)
                {
                    updateattList[i].text = "->" + oldlist[i].valuestr;
                    if (m_gundeslist[i].valuef < oldlist[i].valuef)
                    {
                        updateattList[i].color = Color.green;
                    }
                    else
                    {
                        updateattList[i].color = Color.white;
                    }
                }
                else
                {
                    updateattList[i].text = string.Empty;
                }
            }
        }
    }
}
