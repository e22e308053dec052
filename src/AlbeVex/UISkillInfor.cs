/*
 * Fills a skill info panel from the global skill table, with the name and description looked up
 * through TextConfig and the icon taken from the skill prefab's SkillBase.
 */
namespace AlbeVex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UISkillInfor : MonoBehaviour
    {
        public Text skillname;
        public Text skilldes;
        public Image skillicon;

        public void SetSkillInfor(int skillid, int index)
        {
            // An id outside the skill list, such as -1, hides the name and icon and shows a fixed
            // text entry in the description instead.
            if ((skillid >= 0) && (skillid < SkillConfig.GetIns().skillList.Length))
            {
                this.skillname.gameObject.SetActive(true);
                this.skillicon.gameObject.SetActive(true);
                this.skilldes.gameObject.SetActive(true);
                SkillBase skill = SkillConfig.GetIns().skillList[skillid].GetComponent<SkillBase>();
                this.skillname.text = TextConfig.GetIns().GetText(skill.skillName);
                this.skilldes.text = TextConfig.GetIns().GetText(skill.skillDes);
                this.skillicon.sprite = skill.icon;
            }
            else
            {
                this.skillname.gameObject.SetActive(false);
                this.skillicon.gameObject.SetActive(false);
                this.skilldes.gameObject.SetActive(true);
                this.skilldes.text = TextConfig.GetIns().GetText(0x30f);
            }
        }
    }
}
