/*
 * Draws one gun slot. SetInfor sets the frame, icon and star row. SetGunInfo fills the skill rows
 * and the stat rows, each stat row pairing the gun's current value with its maximum. The two are
 * called on their own, so a slot can show its frame without its detail.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UICharacterGunItem : MonoBehaviour
    {
        public GameObject itemgun;
        public Image icon;
        public Image[] stars;
        public UISkillInfor[] skillinfors;
        public UIGunDes[] gundeslist;
        public Sprite[] board;
        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// The frame sprite is board[GunQuelty]. The first MaxStars stars are shown, and the first
        /// gunStarsLevel of those have their child lit, so MaxStars 5 and level 3 show five stars
        /// with three lit.
        /// </summary>
        public void SetInfor(GunData gdata)
        {
            GetComponent<Image>().sprite = board[gdata.GunQuelty];
            icon.sprite = gdata.GetGunObj().GetComponent<GunAttribute>().icon;
            for (int i = 0; i < stars.Length; i++)
            {
                if (gdata.MaxStars > i)
                {
                    stars[i].gameObject.SetActive(true);
                    if (gdata.gunStarsLevel > i)
                    {
                        stars[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        stars[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }

            }
        }

        public void SetGunInfo(GunData gdata)
        {
            // Skill rows past the gun's skill count get -1 instead of a skill id.
            for (int j = 0; j < skillinfors.Length; j++)
            {
                if (j < gdata.gunSkillList.Count)
                {
                    skillinfors[j].SetSkillInfor(gdata.gunSkillList[j], j);
                }
                else
                {
                    skillinfors[j].SetSkillInfor(-1, j);
                }
            }
            // Every row is shown first so a row hidden for an earlier gun comes back; the loop
            // below hides the extra rows again.
            for (int i = 0; i < gundeslist.Length; i++)
            {
                gundeslist[i].gameObject.SetActive(true);
            }
            
            var gunattibute = gdata.GetGunObj().GetComponent<GunAttribute>();
            var attackdes = new GunDes();
            attackdes.name = TextConfig.GetIns().GetText(376);
            attackdes.valuef = gdata.GunAttack;
            attackdes.valuestr = attackdes.valuef.ToString("f2");
            // Row 0 always shows attack with two decimals, passed as both the current and the
            // maximum value.
            gundeslist[0].SetGunDes(attackdes, attackdes);
            var maxlist = gunattibute.GetGunAttibuteList(gdata.MaxStars);
            var curlist = gunattibute.GetGunAttibuteList(gdata.gunStarsLevel);
            // Rows from 1 pair the stat list at the current star level with the list at MaxStars,
            // so curlist must be at least as long as the part of maxlist in use. Rows past
            // maxlist.Count are hidden.
            for (int i = 1; i < gundeslist.Length; i++)
            {
                if (i < maxlist.Count + 1)
                {
                    gundeslist[i].SetGunDes(curlist[i - 1], maxlist[i - 1]);
                }
                else
                {
                    gundeslist[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
