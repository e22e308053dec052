/*
 * Fills an unlock panel for one gun from its GunData: part progress, a star row sized to the gun's
 * maximum stars, name, description and attribute rows comparing star one with the top star. The
 * unlock button replaces the get-parts button once collected parts reach the required count.
 * UnlockGun spends those parts, unlocks and saves, then swaps this panel for the gun view.
 * GetGunPart opens the equipment shop on top of it, and Refresh redraws from the stored GunData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIUnlockGun : MonoBehaviour
    {
        public GameObject uiequipshop;
        public GameObject uigunview;

        public Text gunname;
        public Text gundes;
        public Image icon;
        public Image[] stars;
        public UIGunDes[] gundeslist;

        public Image particon;
        public Image partpic;
        public Text partcount;
        public Button unlockbtn;
        public Button gunpartbtn;

        GunData m_gundata;

        public void SetGunInfor(GunData gd)
        {
            m_gundata = gd;
            // Cast to float before dividing, so 6 of 10 parts fills 0.6 instead of
            // integer-dividing to 0.
            partpic.fillAmount = (float)gd.gunPartCount / gd.PartCountMax;
            partcount.text = string.Empty + gd.gunPartCount + "/" + gd.PartCountMax;

            for (int i = 0; i < stars.Length; i++)
            {
                if (gd.MaxStars > i)
                {
                    stars[i].gameObject.SetActive(true);
                    stars[i].transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
            GunAttribute attr = gd.GetGunObj().GetComponent<GunAttribute>();
            icon.sprite = attr.icon;
            gunname.text = TextConfig.GetIns().GetText(gd.GunNameID);
            gundes.text = TextConfig.GetIns().GetText(gd.GunDesID);
            List<GunDes> stardes = attr.GetGunAttibuteList(gd.MaxStars);
            List<GunDes> basedes = attr.GetGunAttibuteList(1);
            // Each row pairs the star-one value with the same entry at the maximum star, and rows
            // past the top-star list's length are hidden.
            for (int i = 0; i < gundeslist.Length; i++)
            {
                if (i < stardes.Count)
                {
                    gundeslist[i].SetGunDes(basedes[i], stardes[i]);
                }
                else
                {
                    gundeslist[i].gameObject.SetActive(false);
                }
            }
            // Below the required part count only the get-parts button shows, and at or above it
            // only the unlock button shows.
            if (gd.gunPartCount < gd.PartCountMax)
            {
                unlockbtn.gameObject.SetActive(false);
                gunpartbtn.gameObject.SetActive(true);
            }
            else
            {
                unlockbtn.gameObject.SetActive(true);
                gunpartbtn.gameObject.SetActive(false);
            }
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        public void UnlockGun()
        {
            // Nothing happens unless the gun is still locked and enough parts are held, even if
            // the button is pressed.
            if (m_gundata.IsLock && m_gundata.gunPartCount >= m_gundata.PartCountMax)
            {
                GunManager.GetIns().AddGunPartPiese(m_gundata.gunid, -m_gundata.PartCountMax);
                GunManager.GetIns().UnlockGun(m_gundata.gunid, 1);
                GunManager.GetIns().SaveGunData();
                CloseUI();
                // The panel is removed before the gun view is added on top and handed the same
                // GunData.
                AutoGameControl.GetIns().uigame.AddTopUI(uigunview).GetComponent<UILevelUpShow>().SetUnlockGun(m_gundata);
            }
        }
        public void GetGunPart()
        {
            GameObject ui = AutoGameControl.GetIns().uigame.PushUI(uiequipshop);
            ui.GetComponent<UIEquipShop>().SetCallPage(gameObject);
        }
        public void Refresh()
        {
            SetGunInfor(m_gundata);
        }
    }
}
