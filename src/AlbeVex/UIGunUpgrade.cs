/*
 * Gun list page that builds one card per gun inside a scroll view, equipped guns first and then
 * the rest. ReloadWeaponList destroys the old cards, fetches both lists, sizes the content to fit
 * and clones the gunmodule template for each gun. Cards report clicks by index, which
 * GetWeaponByIndex maps back to a gun across both lists. ScrollToWeapon moves the view so that a
 * given index is in sight.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace AlbeVex
{
    public class UIGunUpgrade : MonoBehaviour
    {
        public Image uiequep;
        public Image uicell;
        public ScrollRect m_scroll;
        public UIChooseScene uichoose;
        public GameObject content;
        public Text equepnum;
        public UIGunModule gunmodule;
        public Button upgrade;
        public Button equep;
        public Button cellbtn;
        public Image gempic;
        public Image goldpic;
        public Text price;
        public Text sellPrice;
        public UIGunInfor currectguninfor;
        public Image gunIndexPic;//枪的头图
        public Text needLevelup;//"需要升级"
        public Button[] equepminilist;//选中的装配显示装配那里的枪
        public Sprite[] equeppics;
        public AudioClip upgradeclip;
        public AudioClip callShop;
        private List<UIGunModule> m_moduleList;
        private List<GunData> m_weaponlist;
        private List<GunData> m_equepList;
        private int m_index;   
        private int m_currecPrice;
        private int m_cellPrice;
        private CurrencyType ctype;
        // Use this for initialization
        private void Awake()
        {
            m_index = -1;
            uiequep.gameObject.SetActive(false);
            uicell.gameObject.SetActive(false);
            // The list has to exist before ReloadWeaponList runs, because that method destroys its
            // entries first.
            m_moduleList = new List<UIGunModule>();
            ReloadWeaponList(0);
        }
        /// <summary>
        /// 重新加载所有枪支数据
        /// </summary>
        private void ReloadWeaponList(int chooseindex)
        {
            m_index = -1;
            for (int i = 0; i < m_moduleList.Count; i++)
            {
                Destroy(m_moduleList[i].gameObject);
            }
            m_moduleList.Clear();
            m_equepList = GunManager.GetIns().GetEquipGunList();
            m_weaponlist = GunManager.GetIns().GetGunList();
            // Content height is one card plus a 5-unit gap per gun: cards 100 tall and 7 guns give
            // 735.
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                (gunmodule.GetComponent<RectTransform>().sizeDelta.y + 5) * GetWeaponNum());

            for (int i = 0; i < m_equepList.Count; i++)
            {
                UIGunModule ui = Instantiate(gunmodule, content.transform, false);
                ui.gunui = gameObject;
                // Indices continue across both loops, so with 2 equipped guns the first unequipped
                // card gets index 2.
                ui.index = m_moduleList.Count;
                ui.SetGunInfor(m_equepList[i],true);
                ui.transform.localScale = new Vector3(1, 1, 1);
                m_moduleList.Add(ui);
            }
            for (int i = 0; i < m_weaponlist.Count; i++)
            {
                UIGunModule ui = Instantiate(gunmodule, content.transform, false);
                ui.gunui = gameObject;
                ui.index = m_moduleList.Count;
                ui.SetGunInfor(m_weaponlist[i],false);
                ui.transform.localScale = new Vector3(1, 1, 1);
                m_moduleList.Add(ui);
            }
            // Unparenting the template keeps it out of the content area, so only the clones appear
            // as cards.
            gunmodule.transform.SetParent(null);
            equepnum.text = TextConfig.GetIns().GetText(387) +" "+ m_equepList.Count;//字符串修正 已装备
            ChooseWeapon(chooseindex);
        }
        public int GetWeaponNum()
        {
            return m_equepList.Count + m_weaponlist.Count;
        }
        /// <summary>
        /// 根据序号获取枪
        /// </summary>
        private GunData GetWeaponByIndex(int index)
        {
            if (index >= 0 && index < GetWeaponNum())
            {
                if (index < m_equepList.Count)
                {
                    return m_equepList[index];
                }
                else
                {
                    // Past the equipped part the index is shifted: with 2 equipped guns, index 3
                    // gives m_weaponlist[1].
                    return m_weaponlist[index - m_equepList.Count];
                }
            }
            else
            {
                // Out-of-range indices, including -1, give null.
                return null;
            }
        }
        /// <summary>
        /// 为了选择枪移动
        /// </summary>
        /// <param name="index"></param>
        public void ScrollToWeapon(int index)
        {
            if (index < 0)
            {
                index = 0;
            }
            if (index >= GetWeaponNum())
            {
                index = GetWeaponNum() - 1;
            }
            // With one gun or none there is nothing to scroll, and the view stays at the top; this
            // also covers the -1 that the clamp leaves for an empty list.
            if (GetWeaponNum() <= 1)
            {
                m_scroll.verticalNormalizedPosition = 1;
                return;
            }
            // A normalized position of 1 is the top: with 5 guns, index 2 gives 1 - 2/4 = 0.5, the
            // middle.
            m_scroll.verticalNormalizedPosition = 1 - (float)index / (GetWeaponNum() - 1);
        }
        public void ChooseWeapon(int index)
        {
        }
        public void UpgradeWeapon()
        {
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        public void EquepWeapon()
        {
        }

        private void ResetMiniEquep()
        {
        }
        public void ChangeEquep(int equepindex)
        {
        }
        public void ShowSell()
        {
        }
        public void CellConfim(bool iscell)
        {
            uicell.gameObject.SetActive(false);
        }
    }
}
