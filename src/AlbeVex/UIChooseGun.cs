/*
 * Swap panel: the gun from the calling slot sits on top, and the unlocked unequipped guns are
 * listed below. SetUpGunItem fills the top and stores the caller. Start reads the list. OnEnable
 * rebuilds the list items a frame later and selects the first. Each selection fills the bottom and
 * recolors both sides through Compare. ReplaceGunClick sends the selected gun to the caller's
 * OnChooseGun, and CloseUI sends RefreshUI, both by name through SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIChooseGun : MonoBehaviour
    {
        public GameObject content;
        public UIChooseGunItem gunitem;
        public Image indexpic;

        public UIChooseGunItem chooseUpGunItem;
        public UIChooseGunItem chooseDownGunItem;
        public UIGunDes[] gundeslistdown;
        public UIGunDes[] gundeslistup;
        public Text equipgunname;
        public Text unequipgunname;
        /// <summary>
        /// Unlocked, unequipped guns, read once in Start.
        /// </summary>
        List<GunData> gdata;
        List<UIChooseGunItem> gunlist;
        /// <summary>
        /// Gun selected in the bottom list; ReplaceGunClick hands it to the caller.
        /// </summary>
        GunData m_gd;
        /// <summary>
        /// Gun shown on top, from the caller's lit slot.
        /// </summary>
        GunData m_cgd;
        LayoutGroup layout;
        /// <summary>
        /// Page that opened this panel; it must have RefreshUI and OnChooseGun methods for
        /// SendMessage to reach.
        /// </summary>
        GameObject m_callpage;

        void Awake()
        {
            layout = gunitem.transform.parent.GetComponent<LayoutGroup>();
            gunlist = new List<UIChooseGunItem>();
        }

        void Start()
        {
            // LoadAllGun reads gdata only after its first yield, and by then Start has filled it.
            gdata = GunManager.GetIns().GetUnlockAndUnEquipGunList();
            if (gdata.Count > 0)
            {
                m_gd = gdata[0];
                Compare();
            }
        }

        void Update()
        {

        }
        
        void OnEnable()
        {
            StartCoroutine(LoadAllGun());
        }

        /// <summary>
        /// Hides the template under content and waits a frame. It then clears the old items, clones
        /// one item per gun and sets the content height to the layout's preferred height. After one
        /// more frame it selects the first item, or with no guns it hides the highlight and clears
        /// the name.
        /// </summary>
        IEnumerator LoadAllGun()
        {
            content.transform.GetChild(0).gameObject.SetActive(false);
            yield return null;
            // The highlight comes off the old items first, so it is not destroyed with them.
            indexpic.transform.parent = transform;
            for (int i = 0; i < gunlist.Count; i++)
            {
                Destroy(gunlist[i].gameObject);
            }
            gunlist.Clear();
            for (int i = 0; i < gdata.Count; i++)
            {

                UIChooseGunItem go = Instantiate(gunitem, content.transform, false);
                go.transform.parent = content.transform;
                go.gameObject.SetActive(true);
                go.SetInfor(gdata[i],gameObject);
                gunlist.Add(go);
                
            }
            // The layout inputs are computed by hand so preferredHeight already counts the new
            // items in this frame.
            layout.CalculateLayoutInputHorizontal();
            layout.CalculateLayoutInputVertical();
            layout.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, layout.preferredHeight);
            yield return null;
            if (gunlist.Count > 0)
            {
                GunItemClick(gunlist[0]);
            }
            else
            {
                indexpic.gameObject.SetActive(false);
                unequipgunname.text = string.Empty;
            }
        }

        /// <summary>
        /// Selects an item: stores its gun, moves the highlight onto the item at its origin, writes
        /// the gun's name, and fills the bottom card and stat rows before Compare recolors them.
        /// </summary>
        public void GunItemClick(UIChooseGunItem gitem)
        {
            m_gd = gitem.m_gd;
            indexpic.gameObject.SetActive(true);
            indexpic.transform.parent = gitem.transform;
            indexpic.GetComponent<RectTransform>().anchoredPosition = default(Vector2);
            GameObject go = m_gd.GetGunObj();
            unequipgunname.text = TextConfig.GetIns().GetText(m_gd.GunNameID);
            chooseDownGunItem.SetInfor(m_gd, gameObject);
            SetGunAttribute(m_gd,gundeslistdown);
          
            Compare();
        }

        public void SetUpGunItem(GunData gundata, GameObject go)
        {
            m_callpage = go;
            m_cgd = gundata;
            chooseUpGunItem.SetInfor(gundata, gameObject);
            SetGunAttribute(gundata,gundeslistup);
            GameObject gunobj = gundata.GetGunObj();
            equipgunname.text = TextConfig.GetIns().GetText(gundata.GunNameID);
        }

        /// <summary>
        /// Row 0 is attack with two decimals as both the current and the maximum value. Rows from 1
        /// pair the stats at the current star level with those at MaxStars, and rows past the
        /// maximum list are hidden.
        /// </summary>
        public void SetGunAttribute(GunData gundata,UIGunDes[] gundeslist)
        {
            
            var gunattibute = gundata.GetGunObj().GetComponent<GunAttribute>();
            var attackdes = new GunDes();
            attackdes.name = TextConfig.GetIns().GetText(376);
            attackdes.valuef = gundata.GunAttack;
                attackdes.valuestr = attackdes.valuef.ToString("f2");
            gundeslist[0].SetGunDes(attackdes, attackdes);
            var maxlist = gunattibute.GetGunAttibuteList(gundata.MaxStars);
            var curlist = gunattibute.GetGunAttibuteList(gundata.gunStarsLevel);
            for (int i = 1; i < gundeslist.Length; i++)
            {
                if (i < maxlist.Count + 1)
                {
                    // A row hidden for a gun with fewer stats shows again for this one.
                    gundeslist[i].gameObject.SetActive(true);
                    gundeslist[i].SetGunDes(curlist[i - 1], maxlist[i - 1]);
                }
                else
                {
                    gundeslist[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// For each top row, it scans the bottom rows for the same shown name and compares the
        /// shown values as floats after removing "%". The higher side gets color 1, the lower 0,
        /// and equal values give 2 on both sides. A row with no same-named row ends at 2. The
        /// second loop repeats this from the bottom side, so top "12.50" against bottom "10.00"
        /// leaves top at 1 and bottom at 0.
        /// </summary>
        public void Compare()
        {
            if (gdata.Count > 0)
            {
                for (int i = 0; i < gundeslistup.Length; i++)
                {
                    for (int j = 0; j < gundeslistdown.Length; j++)
                    {
                        if (gundeslistup[i].GetComponent<UIGunDes>().desname.text == gundeslistdown[j].GetComponent<UIGunDes>().desname.text)
                        {
                            if (float.Parse(gundeslistup[i].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)) > float.Parse(gundeslistdown[j].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)))
                            {
                                // For the one stat name checked here the colors are swapped, so
                                // the lower value gets 1.
                                if (gundeslistup[i].GetComponent<UIGunDes>().desname.text == "换弹时间")
                                {
                                    gundeslistup[i].SetColor(0);
                                }
                                else
                                {
                                    gundeslistup[i].SetColor(1);
                                }
                                
                            }
                            else if (float.Parse(gundeslistup[i].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)) < float.Parse(gundeslistdown[j].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)))
                            {
                                if (gundeslistup[i].GetComponent<UIGunDes>().desname.text == "换弹时间")
                                {
                                    gundeslistup[i].SetColor(1);
                                }
                                else
                                {
                                    gundeslistup[i].SetColor(0);
                                }
                            }
                            else
                            {
                                gundeslistup[i].SetColor(2);
                                gundeslistdown[j].SetColor(2);
                               
                            }
                            break;
                        }
                        else
                        {
                            gundeslistup[i].SetColor(2);
                        }
                    }
                }

                for (int i = 0; i < gundeslistdown.Length; i++)
                {
                    for (int j = 0; j < gundeslistup.Length; j++)
                    {
                        if (gundeslistdown[i].GetComponent<UIGunDes>().desname.text == gundeslistup[j].GetComponent<UIGunDes>().desname.text)
                        {
                            if (float.Parse(gundeslistdown[i].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)) > float.Parse(gundeslistup[j].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)))
                            {
                                if (gundeslistdown[i].GetComponent<UIGunDes>().desname.text == "换弹时间")
                                {
                                    gundeslistdown[i].SetColor(0);
                                }
                                else
                                {
                                    gundeslistdown[i].SetColor(1);
                                }
                                
                            }
                            else if (float.Parse(gundeslistdown[i].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)) < float.Parse(gundeslistup[j].GetComponent<UIGunDes>().currectvalue.text.Replace("%", string.Empty)))
                            {
                                if (gundeslistdown[i].GetComponent<UIGunDes>().desname.text == "换弹时间")
                                {
                                    gundeslistdown[i].SetColor(1);
                                }
                                else
                                {
                                    gundeslistdown[i].SetColor(0);
                                }
                            }
                            else
                            {
                                gundeslistup[j].SetColor(2);
                                gundeslistdown[i].SetColor(2);
                              
                            }
                            break;
                        }
                        else
                        {
                            gundeslistdown[i].SetColor(2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If a caller was set, it is told to RefreshUI before this panel is removed.
        /// </summary>
        public void CloseUI()
        {
            if (m_callpage != null)
            {
                m_callpage.SendMessage("RefreshUI");
            }
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }

        /// <summary>
        /// Acts only while some unlocked unequipped gun exists. m_callpage is used unchecked here,
        /// so SetUpGunItem must have run. The caller gets OnChooseGun first, then RefreshUI from
        /// CloseUI.
        /// </summary>
        public void ReplaceGunClick()
        {
            if (GunManager.GetIns().GetUnlockAndUnEquipGunList().Count > 0)
            {
                m_callpage.SendMessage("OnChooseGun", m_gd);
                CloseUI();
            }
            
        }
    }
}
