/*
 * Draws one gun tile in the list: icon, cone icons, lock or level state, equip mark, quality
 * board, weight, stars and an animated part bar. ItemClickToTop sends clicks back to the owning
 * UIGunItemPage. ItemClick opens the unlock page or the gun board directly.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGunItem : MonoBehaviour
    {
        public GameObject gunboardui;
        public GameObject unlockui;

        /// <summary>
        /// Both are indexed by GunData.GunQuelty, so each needs an entry for every quality value.
        /// </summary>
        public Sprite[] boardpics;
        public Sprite[] partpics;

        public Image icon;

        public Text baselevel;
        public Text pluginlevel;

        public Image starboard;
        public Image[] stars;

        public Image particon;
        public Image partpic;
        public Text partcount;

        public Text waslock;

        public Image lockpic;
        public Image equippic;
        public Image tips;
        public Image weightpic;

        public Image[] gunconericons;
        

        /// <summary>
        /// Public so that UIGunItemPage can find the tile for a given gunid.
        /// </summary>
        public GunData m_gundata;

        private UIGunItemPage m_gunpage;

        /// <summary>
        /// Also stores the owning page, which ItemClickToTop calls.
        /// </summary>
        public void SetInfor(GunData gdata,UIGunItemPage gunpage)
        {
            m_gunpage = gunpage;
            m_gundata = gdata;
            GunAttribute gunattr = gdata.GetGunObj().GetComponent<GunAttribute>();
            icon.sprite = gunattr.icon;
            for(int i = 0; i < gunconericons.Length; i++)
            {
                if(i < gunattr.gunconericons.Length)
                {
                    gunconericons[i].gameObject.SetActive(true);
                    gunconericons[i].sprite = gunattr.gunconericons[i];
                }
                else
                {
                    gunconericons[i].gameObject.SetActive(false);
                }
            }

            if (gdata.NeedTips)
            {
                tips.gameObject.SetActive(true);
            }
            else
            {
                tips.gameObject.SetActive(false);
            }


            // Locked guns show the lock art and hide the levels; unlocked guns show "Lv:" and the
            // plus level.
            if (gdata.IsLock)
            {
                starboard.gameObject.SetActive(false);
                waslock.gameObject.SetActive(true);
                lockpic.gameObject.SetActive(true);
                baselevel.gameObject.SetActive(false);
                pluginlevel.gameObject.SetActive(false);
            }
            else
            {
                starboard.gameObject.SetActive(true);
                waslock.gameObject.SetActive(false);
                lockpic.gameObject.SetActive(false);
                baselevel.gameObject.SetActive(true);
                pluginlevel.gameObject.SetActive(true);
                baselevel.text = "Lv:" + gdata.gunBaseLevel;

                
                // A plus level of 0 shows nothing rather than "+0".
                if (gdata.gunPlusLevel > 0)
                {
                    pluginlevel.text = "+" + gdata.gunPlusLevel;
                }
                else
                {
                    pluginlevel.text = string.Empty;
                }
            }

            if (gdata.IsEquip)
            {
                equippic.gameObject.SetActive(true);
            }
            else
            {
                equippic.gameObject.SetActive(false);
            }
            GetComponent<Image>().sprite = boardpics[gdata.GunQuelty];
            partpic.sprite = partpics[gdata.GunQuelty];
            // GunWeight counts from 1: weight 1 uses weightpics[0].
            weightpic.sprite = GunManager.GetIns().weightpics[gdata.GunWeight - 1];

            // A slot is shown when i < MaxStars and filled when i < gunStarsLevel.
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

            // The bar tweens from 0 to the part ratio over 0.5 s; for example, 4 of 8 parts ends
            // at 0.5.
            if (gdata.gunStarsLevel < gdata.MaxStars)
            {
                partpic.fillAmount = 0;
                partpic.DOFillAmount((float)gdata.gunPartCount / gdata.PartCountMax, 0.5f);
                partcount.text = "" + gdata.gunPartCount + "/" + gdata.PartCountMax;
                // Guns ready for a star-up or an unlock get an endless yoyo fade between the
                // current colour and half alpha, one second each way.
                if (gdata.NeedStarsLevelUp||gdata.CanUnlock)
                {
                    partpic.DOColor(new Color(1,1,1,0.5f), 1f).SetLoops(-1, LoopType.Yoyo);
                    
                }
                particon.gameObject.SetActive(true);
            }
            else
            {
                // At max stars the bar is full and the count text shows text 789.
                partpic.fillAmount = 1;
                partcount.text = TextConfig.GetIns().GetText(789);
                particon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Passes the choice to the page, which picks the unlock or upgrade page.
        /// </summary>
        public void ItemClickToTop()
        {
            m_gunpage.GunItemClick(m_gundata);
        }

        /// <summary>
        /// Locked guns open the unlock page; others push gunboardui and hand it this gun.
        /// </summary>
        public void ItemClick()
        {
            if (m_gundata.IsLock)
            {
                AutoGameControl.GetIns().uigame.AddTopUI(unlockui).GetComponent<UIUnlockGun>().SetGunInfor(m_gundata);
            }
            else
            {
                GameObject go = AutoGameControl.GetIns().uigame.PushUI(gunboardui);
                go.GetComponent<UIGunBoard>().SetGunInfor(m_gundata);
            }
        }
    }
}
