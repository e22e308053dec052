/*
 * Shows what it costs to raise a gun's base level by 5, and performs the raise. SetGunData fills
 * in the current and next attack cap and level, rebuilds one row for each required component, and
 * uses CanLevelUp to choose which message and button appear. LevelUpClick spends the gold and
 * components, raises the level, saves, refreshes, opens the level-up popup from uigunview and
 * closes this panel. When gold is short, it opens the shop instead. Both shops get this object as
 * their calling page, and Refresh re-runs SetGunData with the stored gun.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace AlbeVex
{
    public class UIGunBaseLevelUp : MonoBehaviour
    {
        public GameObject uishop;
        public GameObject uiequipshop;
        public GameObject uigunview;
        public Image icon;
        public UIComponItem componmodule;
        public Text oldtext;
        public Text newtext;
        public Text oldlevel;
        public Text newlevel;
        public Text levelnotinfor;
        public Text pricelevelup;
        public Button levelbtn;
        public Button getmorebtn;
        public Button openshopbtn;
        public Text gunname;

        private GunData m_gd;

        /// <summary>
        /// Holds the rows cloned from componmodule; the list is created in Awake, which must run
        /// before SetGunData.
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

            // The price comes from the weapon data for the current base level, the same lookup
            // that CanLevelUp and LevelUpClick use.
            pricelevelup.text = GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).baseLevelPrice.ToString();
            GunAttribute ga = gd.GetGunObj().GetComponent<GunAttribute>();
            gunname.text = TextConfig.GetIns().GetText(gd.GunNameID);
            icon.sprite = ga.icon;

            oldtext.text = "攻击上限#配:" + GunManager.GetIns().GetMaxAttack(m_gd.gunBaseLevel);
            // The next values are for the current level plus 5, the same step that AddGunBaseLevel
            // is called with. For example, level 10 shows the caps for 10 and for 15.
            newtext.text = "攻击上限#配:" + GunManager.GetIns().GetMaxAttack(m_gd.gunBaseLevel + 5);
            oldlevel.text = "枪械等级#配:" + m_gd.gunBaseLevel;
            newlevel.text = "枪械等级#配" + (m_gd.gunBaseLevel + 5);

            for (int i = 0 ; i < m_componlist.Count; i++) 
            {
                Destroy(m_componlist[i].gameObject);
            }
            m_componlist.Clear();

            // The dictionary maps a component id to its required count, and entries with a count
            // of 0 get no row.
            Dictionary<int, int> dic = GunManager.GetIns().GetBaseLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel);
            foreach (var kp in dic)
            {
                if (kp.Value > 0)
                {
                    // Clones are placed under the template's parent, next to the hidden template.
                    UIComponItem uci = Instantiate<UIComponItem>(componmodule, componmodule.transform.parent, false);
                    uci.gameObject.SetActive(true);
                    uci.SetComponInfor(ComponManager.GetIns().GetComponByID(kp.Key), ComponManager.GetIns().GetComponByID(kp.Key).count, null);
                    uci.SetUseCount(kp.Value);
                    m_componlist.Add(uci);
                }
            }
            // State 0 shows only the level button. Any other state shows the message, plus the
            // get-more button for state 2 or the shop button for state 3.
            int levelupstate = CanLevelUp();
            if (levelupstate == 0)
            {
                levelnotinfor.gameObject.SetActive(false);
                levelbtn.gameObject.SetActive(true);
                getmorebtn.gameObject.SetActive(false);
                openshopbtn.gameObject.SetActive(false);
            }
            else
            {
                levelnotinfor.gameObject.SetActive(true);
                levelbtn.gameObject.SetActive(false);
                getmorebtn.gameObject.SetActive(false);
                openshopbtn.gameObject.SetActive(false);

                if (levelupstate == 1)
                {
                    levelnotinfor.text = "已满级#需要适配";
                }
                else if (levelupstate == 2)
                {
                    levelnotinfor.text = "材料不足#需要适配";
                    getmorebtn.gameObject.SetActive(true);
                }
                else if (levelupstate == 3)
                {
                    levelnotinfor.text = "金币不足#需要适配";
                    openshopbtn.gameObject.SetActive(true);
                }
            }

        }

        /// <summary>
        /// Returns 0 when ready, 1 when CanBaseLevelUp is false, 2 when any component is short and
        /// 3 when gold is short. Components are checked before gold, so needing 3 of a component
        /// while owning 2 returns 2, even if gold is also short.
        /// </summary>
        private int CanLevelUp()
        {
            if (m_gd.CanBaseLevelUp)
            {
                Dictionary<int, int> dic = GunManager.GetIns().GetBaseLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel);
                foreach (var kp in dic)
                {
                    if (kp.Value > ComponManager.GetIns().GetComponByID(kp.Key).count)
                    {
                        return 2;
                    }
                }

                int price = GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).baseLevelPrice;
                if (price <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold))
                {
                    return 0;
                }
                return 3;
            }
            return 1;
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }

        public void LevelUpClick()
        {
            int price = GunManager.GetIns().GetWeaponData(m_gd.gunBaseLevel).baseLevelPrice;
            // Only gold is checked here; SetGunData shows the level button only in state 0.
            if (price <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold))
            {
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gold, -price);
                Dictionary<int, int> dic = GunManager.GetIns().GetBaseLevelUpComponList(m_gd.gunid, m_gd.gunBaseLevel);
                foreach (var kp in dic)
                {
                    ComponManager.GetIns().UseCompon(kp.Key, kp.Value);
                }
                ComponManager.GetIns().SaveComponInfor();
                // The level is read before AddGunBaseLevel so the popup can show both the old and
                // the new level.
                int oldlevel = m_gd.gunBaseLevel;
                GunManager.GetIns().AddGunBaseLevel(m_gd.gunid, 5);
                GunManager.GetIns().SaveGunData();
                SetGunData(m_gd);

                AutoGameControl.GetIns().uigame.AddTopUI(uigunview).GetComponent<UILevelUpShow>().
                    SetBaseLevelUp(m_gd, oldlevel, oldlevel + 5);
                CloseUI();
            }
            else
            {
                // When gold is short, the shop opens with this panel as its calling page.
                GameObject go = AutoGameControl.GetIns().uigame.PushUI(uishop);
                go.GetComponent<UIShop>().SetCallPage(gameObject);
            }
        }

        public void OpendShopClick()
        {
            GameObject go = AutoGameControl.GetIns().uigame.PushUI(uishop);
            go.GetComponent<UIShop>().SetCallPage(gameObject);
        }

        public void GetMoreClick()
        {
            GameObject go = AutoGameControl.GetIns().uigame.PushUI(uiequipshop);
            go.GetComponent<UIEquipShop>().SetCallPage(gameObject);
        }

        public void Refresh()
        {
            SetGunData(m_gd);
        }
    }
}
