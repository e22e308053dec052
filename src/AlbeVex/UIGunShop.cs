/*
 * Gun shop page with three buy offers (gold, gem and video), a refresh that rerolls them, and a
 * countdown to a free refresh. The TimeTick coroutine, started in Start, redraws the countdown
 * every 0.3 seconds from the saved last-refresh time and sets m_isfree once freetime seconds have
 * passed. ReloadGunShop reads that flag to choose between a free and a paid refresh. ShowBuy rolls
 * stars and skills within the chosen offer's range, then unlocks the gun or turns the roll into
 * pieces, and saves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
namespace AlbeVex
{
    public class UIGunShop:MonoBehaviour
    {
        public GameObject uiBuy;
        public UIVideoBuy videobuy;
        public UICurrecyBuy goldbuy;
        public UICurrecyBuy gembuy;
        public Text refreshtime;
        public Text refreshprice;
        public Image refreshgem;
        public Text refreshFree;
        /// <summary>
        /// Seconds after the last refresh before the next one is free.
        /// </summary>
        public int freetime = 10;//刷新时间10秒
        /// <summary>
        /// Start sets this to 10, so from then on a paid refresh costs 10 gems, not the
        /// initializer's 5.
        /// </summary>
        private int m_freshprice=5;//刷新价格
        private bool m_isfree;
        private void Awake()
        {
            m_isfree = false;
            // Each offer gets a link back to this page.
            goldbuy.gunui = this;
            videobuy.gunui = this;
            gembuy.gunui = this;
        }
        // Use this for initialization
        private void Start()
        {
            m_freshprice = 10;//刷新价格
            StartCoroutine("TimeTick");
        }
        public void ReloadGunList()
        {
        }
        /// <summary>
        /// 返回
        /// </summary>
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        /// <summary>
        /// 刷新商店
        /// </summary>
        public void ReloadGunShop()
        {
            // m_isfree is set by TimeTick, so a free refresh can lag the real timer by up to
            // 0.3 seconds; a free refresh clears it at once, so a second tap before the next tick
            // pays.
            if (m_isfree)
            {
                m_isfree = false;
                // Resetting the saved time restarts the countdown, so the next free refresh is
                // again freetime seconds away.
                GameManager.GetGameManager().ResetShopRefreshTime();
                goldbuy.ResetModule();
                gembuy.ResetModule();
                videobuy.ResetModule();
                TrackingManager.GetIns().RefreshShop("free");
            }
            else if (GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem) >= m_freshprice)
            {
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem,-m_freshprice);
                TrackingManager.GetIns().UseGem(m_freshprice, "refresh_shop");
                GameManager.GetGameManager().ResetShopRefreshTime();
                goldbuy.ResetModule();
                gembuy.ResetModule();
                videobuy.ResetModule();
                AutoGameControl.GetIns().uigame.RefreshGold();
                TrackingManager.GetIns().RefreshShop("gem");
            }
            else
            {
                // Too few gems for a paid refresh opens the gem shop.
                AutoGameControl.GetIns().uigame.ShowGemShop(3);
            }
        }
        public void ShowBuy(int gunindex,CurrencyType ctype)
        {
            GameObject ui = AutoGameControl.GetIns().uigame.PushUI(uiBuy);
            GameObject buygun = null;
            int starnum = 1;
            int skill1 = -1;
            int skill2 = -1;
            int spentNum = 0;
            if (ctype == CurrencyType.Gold)
            {
                // Unity's int Random.Range leaves out its upper bound: minstar 2 and maxstar 4
                // give 2 or 3 stars.
                starnum = UnityEngine.Random.Range(goldbuy.minstar, goldbuy.maxstar);
                // Skill indices fall in 0 to skillList.Length - 1; only the gem offer rolls a
                // second skill, and the others keep skill2 at -1.
                skill1 = UnityEngine.Random.Range(0,SkillConfig.GetIns().skillList.Length);
                spentNum = goldbuy.minstar;
            }
            else if (ctype == CurrencyType.Gem)
            {
                starnum = UnityEngine.Random.Range(gembuy.minstar, gembuy.maxstar);
                skill1 = UnityEngine.Random.Range(0, SkillConfig.GetIns().skillList.Length);
                skill2 = UnityEngine.Random.Range(0, SkillConfig.GetIns().skillList.Length);
                spentNum = gembuy.minstar;
            }
            else if (ctype == CurrencyType.Video)
            {
                starnum = UnityEngine.Random.Range(videobuy.minstar, videobuy.maxstar);
                skill1 = UnityEngine.Random.Range(0, SkillConfig.GetIns().skillList.Length);
                spentNum = videobuy.minstar;
            }
            // A gun already owned is given as the pieces of the rolled stars instead.
            GunData gundata = GunManager.GetIns().GetGunList()[gunindex];
            if (gundata.IsLock)
            {
                gundata.UnlockGun(starnum, skill1, skill2);
            }
            else
            {
                GunManager.GetIns().AddGunPartPiese(gundata.gunid, GunManager.GetIns().GetGunPieceCount(gundata.gunid, starnum));
            }
            GunManager.GetIns().SaveGunData();
        }
        public GameObject GetTutorialBuyButton()
        {
            return gembuy.buybtn.gameObject;
        }
        /// <summary>
        /// 倒计时
        /// </summary>
        private IEnumerator TimeTick()
        {
            while(true)
            {
                DateTime dt= GameManager.GetGameManager().GetShopRefreshTime();
                // DateTime ticks are 100 nanoseconds, so dividing by 10,000,000 gives whole
                // elapsed seconds and drops any fraction.
                long scd = DateTime.Now.Ticks - dt.Ticks;
                scd /= 10000000L;
                if (scd >= freetime)
                {
                    refreshtime.text = "00:00";
                    refreshgem.gameObject.SetActive(false);
                    refreshprice.gameObject.SetActive(false);
                    refreshFree.gameObject.SetActive(true);
                    m_isfree = true;
                }
                else
                {
                    long left = freetime - scd;//剩余秒数
                    // Example: 125 seconds left gives 2 minutes, drawn as "02:", then 125 % 60 = 5
                    // gives "05", for "02:05".
                    long timepart = Mathf.FloorToInt(left / 60f);
                    if (timepart >= 10)
                    {
                        refreshtime.text = string.Empty + timepart + ":";
                    }
                    else
                    {
                        refreshtime.text = "0" + timepart + ":";
                    }
                    timepart = left % 60L;
                    if (timepart >= 10)
                    {
                        refreshtime.text = refreshtime.text + timepart;
                    }
                    else
                    {
                        refreshtime.text = refreshtime.text + "0" + timepart;
                    }
                    refreshprice.text= string.Empty + m_freshprice;
                    refreshgem.gameObject.SetActive(true);
                    refreshprice.gameObject.SetActive(true);
                    refreshFree.gameObject.SetActive(false);
                    // Cleared while the countdown runs, so the flag follows the saved time,
                    // including after a refresh resets it.
                    m_isfree = false;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }
    }
}
