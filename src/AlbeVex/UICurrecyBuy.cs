/*
 * Runs a shop slot that sells a gun for gold or gems, depending on ctype. InitData and ResetModule
 * both ask GameManager for a gun index, then SetData fills the icon, level, damage, attack range,
 * localized mode texts, star row and price. BuyModule charges 100 of the currency, hands the gun
 * index to gunui, and flips the slot to a new gun. m_isFlip, flipSpeed, HideModule, ShowModule and
 * gunui come from UIShopModule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UICurrecyBuy : UIShopModule
    {
        public Image icon;
        public CurrencyType ctype = CurrencyType.Gold;
        public Text gunname, gunlevel,gunAttack, bulletdamage, shootSpeed, shootMode, bulletMode;
        public int minstar,maxstar;
        public Image[] stars;
        public Text pice;
        public int skillNum;
        public Image[] skills;
        public AudioClip buyclip;
        public AudioClip callshop;
        private int gunindex;
        private WeaponData m_wd;
        /// <summary>
        /// 初始化商店数据
        /// </summary>
        public override void InitData()
        {
            gunindex = GameManager.GetGameManager().GetGoldShopGunIndex(ctype);
            SetData();
        }

        /// <summary>
        /// 重置商店
        /// </summary>
        public override void ResetModule()
        {
            StartCoroutine("PlayResetModule");
        }
        IEnumerator PlayResetModule(){
            // m_isFlip is true from the start of the hide until one flipSpeed after the show,
            // about two flipSpeed in all. The new gun is picked and drawn only while the slot is
            // hidden.
            m_isFlip = true;
            HideModule();
            yield return new WaitForSeconds(flipSpeed);
            gunindex = GameManager.GetGameManager().ResetShopGunIndex(ctype);
            SetData();
            ShowModule(true);
            yield return new WaitForSeconds(flipSpeed);
            m_isFlip = false;
        }
        /// <summary>
        /// 读取商店数据
        /// </summary>
        public void SetData()
        {
                GameObject gun = GunManager.GetIns().GetGunList()[gunindex].GetGunObj();
                //获得枪支的属性
                GunAttribute gunAttribute = gun.GetComponent<GunAttribute>();
                icon.sprite = gunAttribute.icon;
                int playerlevel = GameManager.GetGameManager().GetPlayerLevel();
                // Level and attack come from the weapon data for the player's level, not from the
                // picked gun. Attack shows GetAttack(0) to GetAttack(100).
                m_wd = GunManager.GetIns().GetWeaponData(playerlevel);
                gunlevel.text = "Lv."+m_wd.unlockLevel;                
                //枪的伤害
                bulletdamage.text = string.Empty + gunAttribute.GetBulletDamage(1)*100 + "%";
                gunAttack.text = string.Empty + m_wd.GetAttack(0) +"-"+m_wd.GetAttack(100);
                //枪的攻击模式
                shootMode.text = TextConfig.GetIns().GetText(gunAttribute.GetComponent<GunShootBase>().shootModeDes);
                //子弹的模式
                bulletMode.text = TextConfig.GetIns().GetText(gunAttribute.GetComponent<GunBase>().bulleDes);

                //星级
                for (int j = 0; j < stars.Length; j++)
                {
                    // Stars up to and including minstar are solid. Those above it and below
                    // maxstar pulse between transparent and half alpha with a 0.25s stagger, and
                    // the rest are hidden. With minstar 1 and maxstar 4, stars 0 and 1 are solid,
                    // and stars 2 and 3 start pulsing after 0.25s and 0.5s. DOKill(true) ends any
                    // earlier tween so an older endless pulse stops changing the star.
                    if(j<=minstar){
                        stars[j].DOKill(true);
                        stars[j].color = Color.white;
                    }else if(j<maxstar){
                        stars[j].DOKill(true);
                        stars[j].color = new Color(1,1,1,0f);
                        stars[j].DOColor(new Color(1,1,1,0.5f),1).SetDelay((j-minstar)*0.25f).SetLoops(-1,LoopType.Yoyo);
                    }else{
                        stars[j].DOKill(true);
                        stars[j].color = new Color(1,1,1,0f);
                    }
                }
            if(ctype == CurrencyType.Gold)
            {
                pice.text = string.Empty + 100;
            }
            else
            {
                pice.text = string.Empty + 100;
            }
            
        }
        /// <summary>
        /// 购买枪
        /// </summary>
        public override void BuyModule()
        {
             // Both branches charge 100 and differ only in the tracking call and the gem-shop
             // argument used when funds fall short.
             int myCount = GameManager.GetGameManager().GetCurrencyByType(ctype);
            if (ctype == CurrencyType.Gold) 
            {
                if (myCount >= 100)
                {
                    GameManager.GetGameManager().AddCurrencyByType(ctype, -100);
                    gunui.ShowBuy(gunindex,ctype);
                    ResetModule();
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    TrackingManager.GetIns().UseGold(100, "buy_gun");
                    GameSound.GetIns().PlaySound(buyclip);
                }
                else
                {
                    AutoGameControl.GetIns().uigame.ShowGemShop(2);
                    GameSound.GetIns().PlaySound(callshop);
                }
            }
            else
            {
                if (myCount >= 100)
                {
                    GameManager.GetGameManager().AddCurrencyByType(ctype, -100);
                    gunui.ShowBuy(gunindex,ctype);
                    ResetModule();
                    AutoGameControl.GetIns().uigame.RefreshGold();
                    TrackingManager.GetIns().UseGem(100, "buy_gun");
                    GameSound.GetIns().PlaySound(buyclip);
                }
                else
                {
                    AutoGameControl.GetIns().uigame.ShowGemShop(1);
                    GameSound.GetIns().PlaySound(callshop);
                }
            }
        }
    }
}
