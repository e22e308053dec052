/*
 * Page for raising a gun's plus level, either one step paid in gold plus components, or all
 * remaining steps at once paid in gems. SetGunData computes both prices, asks CanLevelUp whether a
 * step is possible, shows the attack now and after one step, and rebuilds the list of needed
 * components from a hidden template. After a purchase the new state is saved, the page redraws
 * itself and an effect page opens; when money is short a shop page is pushed instead, and Refresh
 * lets child pages redraw this one when they close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace AlbeVex
{
    public class UIGunPlusLevelUp:MonoBehaviour
    {
        public GameObject uiequipshop;
        public GameObject uishop;
        public GameObject uigunview;
        public GameObject levelupeffet;
        public Image icon;
        /// <summary>
        /// Template for one component row; Awake hides it so only its clones appear.
        /// </summary>
        public UIComponItem componmodule;
        public Transform plusboard;
        public Text oldtext;
        public Text newtext;
        public Text oldlevel;
        public Text newlevel;
        public Text levelnotinfor;
        public Text oneprice;
        public Text topprice;
        public Button levelbtn;
        public Button levelallbtn;
        public Button getcomponbtn;
        public Text gunname;
        private GunData m_gd;
        /// <summary>
        /// Rows made in the latest SetGunData, destroyed before the next rebuild.
        /// </summary>
        private List<UIComponItem> m_componlist;
        private void Awake()
        {
            componmodule.gameObject.SetActive(false);
            m_componlist = new List<UIComponItem>();
        }
        public void SetGunData(GunData gd)
        {
            m_gd = gd;
            oneprice.text = GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).plusLevelPrice.ToString();
            // The gem price for all steps scales with how many steps are left: at MaxPlusLevel 10
            // and plus level 4, bi is 0.6, so a top price of 500 shows as 300.
            float bi = (float)(m_gd.MaxPlusLevel - m_gd.gunPlusLevel) / m_gd.MaxPlusLevel;
            int topprei = Mathf.RoundToInt(GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).plusTopPrice * bi);
            topprice.text = topprei.ToString();
            int levelupstate = CanLevelUp();
            if (levelupstate==0)//ok
            {
                levelnotinfor.gameObject.SetActive(false);
                levelbtn.interactable = true;
                levelallbtn.interactable = true;
                getcomponbtn.gameObject.SetActive(false);
            }
            else//no
            {
                levelnotinfor.gameObject.SetActive(true);
                // In every blocked state the single-step button is disabled, while the all-steps
                // button stays usable because it needs only gems.
                levelbtn.interactable = false;
                getcomponbtn.gameObject.SetActive(true);
                getcomponbtn.transform.GetChild(0).GetComponent<Text>().text = TextConfig.GetIns().GetText(750);//"替换更换部件";
                levelallbtn.interactable = true;
                if(levelupstate==1)//已经是最高等级了
                {
                    levelnotinfor.text = TextConfig.GetIns().GetText(779);
                    // At the maximum there is nothing left to buy, so both buttons and the
                    // component link are hidden.
                    levelbtn.gameObject.SetActive(false);
                    levelallbtn.gameObject.SetActive(false);
                    getcomponbtn.gameObject.SetActive(false);
                }
                else if (levelupstate==2)//材料不足
                {
                    levelnotinfor.text = TextConfig.GetIns().GetText(781);
                    print("材料不足");
                }
                else if (levelupstate == 3)//货币不足
                {
                    levelnotinfor.text = TextConfig.GetIns().GetText(780);//"货币不足";
                    print("金币不足");
                }
            }
            if (levelupstate==1)
            {
                plusboard.gameObject.SetActive(false);
            }
            else
            {
                plusboard.gameObject.SetActive(true);
            }
            gunname.text = TextConfig.GetIns().GetText(gd.GunNameID);
            icon.sprite = gd.GetGunObj().GetComponent<GunAttribute>().icon;
            GunDes attackdes;
            attackdes = new GunDes();
            attackdes.name= TextConfig.GetIns().GetText(376);// "伤害";
            attackdes.valuef = m_gd.GunAttack;
            attackdes.valuestr = attackdes.valuef.ToString("f2");
            oldtext.text = attackdes.name + ":" + attackdes.valuestr;
            // The right-hand attack is looked up for the next plus level, while the left one is
            // the gun's current attack.
            attackdes.valuef = GunManager.GetIns().GetGunAttack(m_gd.gunBaseLevel, m_gd.gunPlusLevel+1);
            attackdes.valuestr = attackdes.valuef.ToString("f2");
            newtext.text = attackdes.name + ":" + attackdes.valuestr;
            oldlevel.text = "+"+m_gd.gunPlusLevel;
            newlevel.text ="+"+ (m_gd.gunPlusLevel+1) ;
            for (int i = 0; i < m_componlist.Count; i++)
            {
                // Old rows are removed every time, so redrawing after a purchase does not pile up
                // rows.
                Destroy(m_componlist[i].gameObject);
            }
            m_componlist.Clear();
            if (levelupstate!=1)
            {
                Dictionary<int, int> dic = GunManager.GetIns().GetPlusLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel, m_gd.gunPlusLevel);
                foreach (var kp in dic)
                {
                    // Components needed in a zero amount get no row.
                    if (kp.Value > 0)
                    {
                        UIComponItem ui = Instantiate(componmodule, componmodule.transform.parent, false);
                        ui.gameObject.SetActive(true);
                        // Each row shows how many of the component the player owns, then
                        // SetUseCount adds how many this step takes.
                        ui.SetComponInfor(ComponManager.GetIns().GetComponByID(kp.Key), ComponManager.GetIns().GetComponByID(kp.Key).count, null);//部件数量超限处理
                        ui.SetUseCount(kp.Value);
                        m_componlist.Add(ui);
                    }
                }
            }

        }
        /// <summary>
        /// 能否升级 0 可以 1不能 2材料不足 3货币不足
        /// </summary>
        /// <returns></returns>
        private int CanLevelUp()
        {
            // Checked first, so a gun at its limit reports 1 without any component lookup.
            if(!m_gd.CanPlusLevelUp)
            {
                return 1;
            }
            Dictionary<int, int> dic = GunManager.GetIns().GetPlusLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel, m_gd.gunPlusLevel);
            foreach(var kp in dic)
            {
                // Any one component short of the needed amount gives 2; the first shortfall found
                // ends the check.
                if (kp.Value>ComponManager.GetIns().GetComponByID(kp.Key).count)
                {
                    return 2;
                }
            }
            return 0;
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        /// <summary>
        /// 升级一次
        /// </summary>
        public void LevelUpPlusClick()
        {
            // Only gold is checked here; whether the components suffice rests on SetGunData having
            // left this button disabled unless CanLevelUp returned 0.
            int price = GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).plusLevelPrice;
            if(price<=GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold))
            {
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, -price);
                Dictionary<int, int> dic = GunManager.GetIns().GetPlusLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel, m_gd.gunPlusLevel);
                foreach (var kp in dic)
                {
                    // Components are taken and saved before the level is added, in the amounts
                    // listed for the current plus level.
                    ComponManager.GetIns().UseCompon(kp.Key, kp.Value);
                }
                ComponManager.GetIns().SaveComponInfor();
                // Read before the level rises, so the effect page gets the level the step started
                // from.
                int startlevel = m_gd.gunPlusLevel;
                GunManager.GetIns().AddGunPlusLevel(m_gd.gunid, 1);
                GunManager.GetIns().SaveGunData();
                // Redrawing recomputes the prices and the component list for the next step.
                SetGunData(m_gd);
                AutoGameControl.GetIns().uigame.RefreshGold();
                PlayEffect(startlevel, 1);
            }
            else
            {
                // Too little gold opens the shop; SetCallPage tells it which page pushed it.
                GameObject shop = AutoGameControl.GetIns().uigame.PushUI(uishop);
                shop.GetComponent<UIShop>().SetCallPage(gameObject);
            }
        }
        /// <summary>
        /// 升级到最高
        /// </summary>
        public void LevelUpPlusAllClick()
        {
            // Same price formula as SetGunData, so the gems charged match the top price shown.
            float bi = (float)(m_gd.MaxPlusLevel - m_gd.gunPlusLevel) / (float)m_gd.MaxPlusLevel;
            int topprei = Mathf.RoundToInt(GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).plusTopPrice * bi);
            if (topprei <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem))
            {
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem,-topprei);
                int startnum = m_gd.gunPlusLevel;
                // Every remaining step is added at once; this path takes gems only and uses no
                // components.
                int addlevel = m_gd.MaxPlusLevel - m_gd.gunPlusLevel;
                GunManager.GetIns().AddGunPlusLevel(m_gd.gunid, addlevel);
                GunManager.GetIns().SaveGunData();
                SetGunData(m_gd);
                AutoGameControl.GetIns().uigame.RefreshGold();
                PlayEffect(startnum, addlevel);
            }
            else
            {
                GameObject shop = AutoGameControl.GetIns().uigame.PushUI(uishop);
                shop.GetComponent<UIShop>().SetCallPage(gameObject);
            }
        }
        /// <summary>
        /// 播放升级效果
        /// </summary>
        /// <param name="startlevel"></param>
        /// <param name="count"></param>
        private void PlayEffect(int startlevel,int count)
        {
            // The effect page is added on top with the starting level and the number of levels
            // gained, e.g. start 4 and count 6 for a full purchase at maximum 10.
            GameObject uipage = AutoGameControl.GetIns().uigame.AddTopUI(uigunview);//显示VIEW
            uipage.GetComponent<UILevelUpShow>().SetPlusLevelUp(m_gd, startlevel, count);
        }
        public void OnGetComponBtnClick()
        {
            GameObject uic = AutoGameControl.GetIns().uigame.PushUI(uiequipshop);
            uic.GetComponent<UIEquipShop>().SetCallPage(gameObject);
        }
        /// <summary>
        /// 子页面关闭的时候刷新
        /// </summary>
        public void Refresh()
        {
            // Called when a child page closes, so gold or components gained there show up here.
            SetGunData(m_gd);
        }
    }
}
