/*
 * Page for raising a gun's star level with gold and collected parts. SetGunData draws the current
 * and next star rows, the attribute list before and after, and the part progress bar, and shows
 * either the level-up button or the get-more button. LevelUpClick checks gold and parts, spends
 * them, adds one star and saves, then redraws or closes at the top star and shows an effect page.
 * Refresh redraws after a child page closes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
namespace AlbeVex
{
    public class UIGunStarLevelUp : MonoBehaviour
    {
        public GameObject uishop;
        public GameObject uiequipshop;
        public GameObject uigunview;
        /// <summary>
        /// The gold cost grows with the current star level: 1000 at one star, 3000 at three.
        /// </summary>
        public int baseprice = 1000;//升星基础价格
        public Text gunname;
        public Image icon;
        public Image[] starsold;
        public Image[] starsnew;
        public UIGunDes[] guninfor;
        public Image particon;
        public Image partpic;
        public Text partcount;
        public Text reson;//不能升星的详细原因
        public Text pricetext;
        public Button getmorebtn;
        public Button levelupbtn;
        private GunData m_gundata;
        private Tweener m_tw;
        public void SetGunData(GunData gd)
        {
            m_gundata = gd;
            pricetext.text =string.Empty + baseprice * m_gundata.gunStarsLevel;
            GunAttribute gunattr = m_gundata.GetGunObj().GetComponent<GunAttribute>();
            gunname.text = TextConfig.GetIns().GetText(gd.GunNameID); 
            icon.sprite = gunattr.icon;
            if (m_tw!=null)
            {
                // Killing the old tween keeps a running animation from acting on the redrawn
                // stars.
                m_tw.Kill();
                m_tw = null;
            }
            for (int i = 0; i < starsold.Length; i++)
            {
                // One slot per star up to MaxStars. The arrays must hold at least MaxStars
                // entries.
                if (i < m_gundata.MaxStars)
                {
                    starsold[i].gameObject.SetActive(true);
                    starsnew[i].gameObject.SetActive(true);
                    // Each slot's first child is its filled mark. With 2 stars and MaxStars 5,
                    // slots 0 and 1 are filled in both rows, slot 2 only in the new row (the star
                    // to be gained), and slots 3 and 4 stay empty.
                    if (i < m_gundata.gunStarsLevel)
                    {
                        starsold[i].transform.GetChild(0).gameObject.SetActive(true);
                        starsnew[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else if(i==m_gundata.gunStarsLevel)
                    {
                        starsold[i].transform.GetChild(0).gameObject.SetActive(false);
                        starsnew[i].transform.GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        starsold[i].transform.GetChild(0).gameObject.SetActive(false);
                        starsnew[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    starsold[i].gameObject.SetActive(false);
                    starsnew[i].gameObject.SetActive(false);
                }
            }
            List<GunDes> listold = gunattr.GetGunAttibuteList(m_gundata.gunStarsLevel);
            // The next level's list is read by the same index as the current one, so it must hold
            // at least as many entries.
            List<GunDes> listnew = gunattr.GetGunAttibuteList(m_gundata.gunStarsLevel + 1);
            for (int i = 0; i < guninfor.Length; i++)
            {
                if (i < listold.Count)
                {
                    guninfor[i].gameObject.SetActive(true);
                    guninfor[i].SetGunDes(listold[i], listnew[i]);
                }
                else
                {
                    guninfor[i].gameObject.SetActive(false);
                }
            }
            // The integer counts are cast to float so 6 of 10 parts fill 0.6 of the bar rather
            // than 0.
            partpic.fillAmount = (float)m_gundata.gunPartCount / m_gundata.PartCountMax;
            partcount.text = string.Empty + m_gundata.gunPartCount + "/" + m_gundata.PartCountMax;
            if (m_gundata.gunPartCount>= m_gundata.PartCountMax)//满足
            {
                levelupbtn.gameObject.SetActive(true);
                getmorebtn.gameObject.SetActive(false);
            }
            else
            {
                levelupbtn.gameObject.SetActive(false);
                getmorebtn.gameObject.SetActive(true);
                reson.text = TextConfig.GetIns().GetText(782);//"部件数量不足";
            }
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        public void LevelUpClick()
        {
            // Gold is checked first; too little gold opens the shop even when parts are also
            // short.
            if (baseprice * m_gundata.gunStarsLevel <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold))
            {
                // With enough gold but too few parts nothing happens; SetGunData hides this button
                // in that state.
                if (m_gundata.gunPartCount >= m_gundata.PartCountMax)
                {
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, -baseprice * m_gundata.gunStarsLevel);
                    // One full set of parts is used up per star; parts beyond PartCountMax stay.
                    GunManager.GetIns().AddGunPartPiese(m_gundata.gunid, -m_gundata.PartCountMax);
                    GunManager.GetIns().AddGunStarsLevel(m_gundata.gunid, 1);
                    GunManager.GetIns().SaveGunData();
                    // At the top star the page closes, because there is no next level to draw.
                    if (m_gundata.gunStarsLevel >= m_gundata.MaxStars)
                    {
                        CloseUI();
                    }
                    else
                    {
                        SetGunData(m_gundata);
                    }
                    // The effect page opens in both cases, on top of whatever page is now showing.
                    GameObject uipage = AutoGameControl.GetIns().uigame.AddTopUI(uigunview);//显示VIEW
                    uipage.GetComponent<UILevelUpShow>().SetStarLevelUp(m_gundata);
                }
            }
            else
            {
                GameObject shop = AutoGameControl.GetIns().uigame.PushUI(uishop);
                shop.GetComponent<UIShop>().SetCallPage(gameObject);
            }
        }
        public void GetMoreBtnClick()
        {
            GameObject uic = AutoGameControl.GetIns().uigame.PushUI(uiequipshop);
            uic.GetComponent<UIEquipShop>().SetCallPage(gameObject);
        }

        /// <summary>
        /// 子页面关闭的时候刷新
        /// </summary>
        public void Refresh()
        {
            SetGunData(m_gundata);
        }
    }
}
