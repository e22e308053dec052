/*
 * A shop card that reveals a gun through watched videos. A saved progress counter rises by one per
 * successful video. While it is below the required count, the card shows a question-mark icon, the
 * progress text and placeholder stats. Once it reaches the count, it shows the gun icon, name and
 * real stats. ResetModule flips the card: it hides, waits flipSpeed, picks a new gun index,
 * repopulates and shows again, holding the inherited m_isFlip flag for the whole animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIVideoBuy : UIShopModule
    {
        public Image queicon;
        public Text videonum;
        public Image icon;
        public Text gunname;
        public Text gunlevel;
        public Text gunAttack;
        public Text bulletdamage;
        public Text shootSpeed;
        public Text shootMode;
        public Text bulletMode;

        public int minstar = 0;
        public int maxstar = 0;
        public Image[] stars;
        public int skillNum = 0;

        public Image[] skills;

        int gunindex;
        int gunpros;
        /// <summary>
        /// Required video count. SetData overwrites it with 5 on every call, so that value applies
        /// once InitData has run.
        /// </summary>
        int m_prosNum = 20;

        public override void InitData()
        {
            gunindex = GameManager.GetGameManager().GetVideoGunIndex();
            gunpros = GameManager.GetGameManager().GetVideoGunPros();
            SetData();
        }
        public override void BuyModule()
        {
        }
        public override void ResetModule()
        {
            StartCoroutine("PlayResetModule");
        }
        IEnumerator PlayResetModule()
        {
            m_isFlip = true;
            HideModule();
            yield return new WaitForSeconds(flipSpeed);
            gunindex = GameManager.GetGameManager().ResetVideoGunIndex();
            SetData();
            ShowModule(true);
            yield return new WaitForSeconds(flipSpeed);
            m_isFlip = false;
        }
        public void WatchCallBack(int state)
        {
            TrackingManager.GetIns().WatchVidio("Shop_Watch", state);
            Debug.Log("add video count!");
            // Only state 1 changes progress. With the count at 5, a counter of 4 becomes 5 and the
            // stats appear, and a success at 5 saves 0 and calls ShowVideoGun.
            if (state == 1)
            {
                if (gunpros < m_prosNum)
                {
                    gunpros++;
                    GameManager.GetGameManager().SetVideoGunPros(gunpros);
                    SetData();
                }
                else
                {
                    gunpros = 0;
                    GameManager.GetGameManager().SetVideoGunPros(gunpros);
                    ShowVideoGun();
                }
            }
        }
        public void SetData()
        {
            // Each refresh greys the buy button.
            buybtn.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            int playerLevel = GameManager.GetGameManager().GetPlayerLevel();
            WeaponData wdata = GunManager.GetIns().GetWeaponData(playerLevel);
            m_prosNum = 5;
            if (gunpros < m_prosNum)
            {
                gunname.gameObject.SetActive(false);
                videonum.gameObject.SetActive(true);
                queicon.gameObject.SetActive(true);
                icon.gameObject.SetActive(false);
            }
            else
            {
                gunname.gameObject.SetActive(true);
                videonum.gameObject.SetActive(false);
                queicon.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
            }
            videonum.text = TextConfig.GetIns().GetText(391) + gunpros + "/" + m_prosNum;
            // gunindex comes from the saved video-gun index and has to be a valid position in the
            // gun list.
            GameObject gunObj = GunManager.GetIns().GetGunList()[gunindex].GetGunObj();
            icon.sprite = gunObj.GetComponent<GunAttribute>().icon;
            gunlevel.text = "Lv." + wdata.unlockLevel;
            if (gunpros < m_prosNum)
            {
                bulletdamage.text = "???%";
                gunAttack.text = "??-??";
                shootSpeed.text = "??-??";
                shootMode.text = "???";
                bulletMode.text = "???";
            }
            else
            {
                // A bullet damage of 0.35 at star one reads "35%". Attack spans GetAttack(0) to
                // GetAttack(100) of the weapon data for the player's level.
                bulletdamage.text = string.Empty + gunObj.GetComponent<GunAttribute>().GetBulletDamage(1) * 100f + "%";
                gunAttack.text = string.Empty + wdata.GetAttack(0) + "-" + wdata.GetAttack(100);
                // Shots per second from the first star to the fifth.
                shootSpeed.text = (1f / gunObj.GetComponent<GunShootBase>().GetShootDelay(0)).ToString("f2") + "-" + (1f / gunObj.GetComponent<GunShootBase>().GetShootDelay(4)).ToString("f2");
                shootMode.text = TextConfig.GetIns().GetText(gunObj.GetComponent<GunShootBase>().shootModeDes);
                bulletMode.text = TextConfig.GetIns().GetText(gunObj.GetComponent<GunBase>().bulleDes);
            }
            // Stars up to minstar are solid. Those between minstar and maxstar pulse in alpha from
            // 0 to 0.5 and back, staggered by 0.25 s each, and the rest are invisible. With
            // minstar 1 and maxstar 4, stars 0 and 1 are solid, 2 and 3 start pulsing after 0.25 s
            // and 0.5 s, and 4 onward are hidden.
            for (int i = 0; i < stars.Length; i++)
            {
                if (i <= minstar)
                {
                    // DOKill(true) completes and removes any earlier tween first, so repeated
                    // refreshes do not stack looping pulses.
                    stars[i].DOKill(true);
                    stars[i].color = Color.white;
                }
                else if (i < maxstar)
                {
                    stars[i].DOKill(true);
                    stars[i].color = new Color(1, 1, 1, 0);
                    stars[i].DOColor(new Color(1, 1, 1, 0.5f), 1f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.25f * (i - minstar));
                }
                else
                {
                    stars[i].DOKill(true);
                    stars[i].color = new Color(1, 1, 1, 0);
                }
            }
        }
        void ShowVideoGun()
        {
        }
    }
}
