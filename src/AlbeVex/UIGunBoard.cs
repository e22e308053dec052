/*
 * Drives the detail page for one gun. SetGunInfor copies a GunData into every widget on the page:
 * part progress, stars, levels, equip state, skills, plugin slots, attribute rows, level-up
 * buttons and hints. It also spawns a spinning 3D preview of the gun prefab. The click handlers
 * open child pages on top of the UI stack and pass them the same GunData. Plugin slot clicks
 * remember the slot in m_pluginindex so that OnChoosePlugin can later write the chosen plugin into
 * that slot. EquipClick and OnShowEnd redraw the page by calling SetGunInfor again with the stored
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIGunBoard : MonoBehaviour
    {
        /// <summary>
        /// Prefabs opened on top of this page by BaseLevelUpClick, PlusLevelUpClick and
        /// StarLevelUpClick.
        /// </summary>
        public GameObject baselevelupui;
        public GameObject pluslevelupui;
        public GameObject starlevelupui;

        /// <summary>
        /// Prefabs for the other child pages, plus the effect spawned over each skill icon by
        /// PlayResetSkillEffect.
        /// </summary>
        public GameObject resetskillui;
        public GameObject choosepluginui;
        public GameObject swappluginui;
        public GameObject plugininforui;
        public GameObject equipgunui;
        public GameObject resetskilleffect;

        /// <summary>
        /// Parent of the spinning preview model; the model is placed at its local origin.
        /// </summary>
        public Transform gunanchor;

        public Text gunname;

        public Button equipbtn;
        public Text equiped;
        public Text baselevel;
        public Text pluglevel;

        /// <summary>
        /// Star slots; child 0 of each image is the filled marker, switched on by the star level.
        /// </summary>
        public Image[] stars;

        /// <summary>
        /// Attribute rows: entry 0 always shows attack, and the others show the gun's attribute
        /// list.
        /// </summary>
        public UIGunDes[] gundeslist;

        /// <summary>
        /// Skill rows; a row with no skill to show receives id -1.
        /// </summary>
        public UISkillInfor[] skillinfors;

        /// <summary>
        /// Containers for the red, yellow and blue plugin icons, which are slots 1, 2 and 3 in the
        /// click handlers.
        /// </summary>
        public Image pluginicon1;
        public Image pluginicon2;
        public Image pluginicon3;

        public Text gundes;

        public Image particon;

        public Image partpic;
        public Text partcout;

        public Text starsmaxtext;

        public Button pluslevelbtn;
        public Button starslevelbtn;
        public Button baselevelbtn;

        public Image plustips;
        public Image starstips;
        public Image basetips;

        /// <summary>
        /// Icons copied from the prefab's GunAttribute.gunconericons; entries beyond that array are
        /// hidden.
        /// </summary>
        public Image[] gunconericons;

        /// <summary>
        /// Gun shown by the page; set by SetGunInfor and reused by every click handler and redraw.
        /// </summary>
        private GunData m_gundata;
        /// <summary>
        /// Plugin slot (1 to 3) of the last slot click, read later by OnChoosePlugin.
        /// </summary>
        private int m_pluginindex;
        /// <summary>
        /// Preview instance, destroyed and recreated on every SetGunInfor.
        /// </summary>
        private GameObject m_gun;

        /// <summary>
        /// Page that is sent RefreshUI when this page closes; while null, no page is told.
        /// </summary>
        private GameObject m_callpage;

        /// <summary>
        /// Rebuilds every widget from gd and stores gd in m_gundata. The method is run again on an
        /// already filled page, so each block sets both the shown and the hidden state instead of
        /// assuming a fresh page.
        /// </summary>
        public void SetGunInfor(GunData gd)
        {
            m_gundata = gd;

            // Below max stars the part bar shows progress toward the next star; at max stars it is
            // replaced by text 789.
            if (gd.gunStarsLevel < gd.MaxStars)
            {
                // The float cast avoids integer division: 3 parts of 10 give 0.3, where int
                // division would give 0.
                partpic.fillAmount = (float)m_gundata.gunPartCount / m_gundata.PartCountMax;
                partcout.text = "" + gd.gunPartCount + "/" + gd.PartCountMax;
                particon.gameObject.SetActive(true);
                starsmaxtext.gameObject.SetActive(false);
            }
            else
            {
                particon.gameObject.SetActive(false);
                starsmaxtext.gameObject.SetActive(true);
                starsmaxtext.text = TextConfig.GetIns().GetText(789);
            }

            // Example: MaxStars 5, gunStarsLevel 2 and six images show slots 0 to 4, fill slots 0
            // and 1, and hide slot 5.
            for (int i = 0; i < stars.Length; i++)
            {
                if (gd.MaxStars > i)
                {
                    stars[i].gameObject.SetActive(true);

                    if (gd.gunStarsLevel > i)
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

            baselevel.text = "lv:" + gd.gunBaseLevel;
            pluglevel.text = "+" + gd.gunPlusLevel;

            if (gd.IsEquip)
            {
                equipbtn.gameObject.SetActive(false);
                equiped.gameObject.SetActive(true);
            }
            else
            {
                equipbtn.gameObject.SetActive(true);
                equiped.gameObject.SetActive(false);
            }

            // Rows past the gun's skill count get -1, so every row is reset even when the gun has
            // fewer skills than rows.
            for (int i = 0; i < skillinfors.Length; i++)
            {
                if (i < gd.gunSkillList.Count)
                {
                    skillinfors[i].SetSkillInfor(gd.gunSkillList[i], i);
                }
                else
                {
                    skillinfors[i].SetSkillInfor(-1, i);
                }
            }

            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // these loops and every old icon is cleared before the new ones are added.
            for (int i = 0; i < pluginicon1.transform.childCount; i++)
            {
                Destroy(pluginicon1.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < pluginicon2.transform.childCount; i++)
            {
                Destroy(pluginicon2.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < pluginicon3.transform.childCount; i++)
            {
                Destroy(pluginicon3.transform.GetChild(i).gameObject);
            }
            // A slot whose id finds no plugin is left empty.
            PluginData pd = PluginManager.GetIns().GetPluginByID(gd.plugin1);
            if (pd != null)
            {
                PluginManager.GetIns().CreatPluginIcon(pd, pluginicon1.transform);
            }
            pd = PluginManager.GetIns().GetPluginByID(gd.plugin2);
            if (pd != null)
            {
                PluginManager.GetIns().CreatPluginIcon(pd, pluginicon2.transform);
            }
            pd = PluginManager.GetIns().GetPluginByID(gd.plugin3);
            if (pd != null)
            {
                PluginManager.GetIns().CreatPluginIcon(pd, pluginicon3.transform);
            }

            // The GunAttribute is read from the prefab returned by GetGunObj, not from the preview
            // instance created further down.
            GunAttribute gun = gd.GetGunObj().GetComponent<GunAttribute>();

            for (int i = 0; i < gunconericons.Length; i++)
            {
                if (i < gun.gunconericons.Length)
                {
                    gunconericons[i].gameObject.SetActive(true);
                    gunconericons[i].sprite = gun.gunconericons[i];
                }
                else
                {
                    gunconericons[i].gameObject.SetActive(false);
                }
            }

            gunname.text = TextConfig.GetIns().GetText(gd.GunNameID);
            gundes.text = TextConfig.GetIns().GetText(gd.GunDesID);
            GunDes attackdes;

            // Row 0 gets the same GunDes as both its current and its max value, so its gain text
            // reads "+0.00".
            attackdes = new GunDes();
            attackdes.name = TextConfig.GetIns().GetText(376);
            attackdes.valuef = gd.GunAttack;
            attackdes.valuestr = attackdes.valuef.ToString("f2");
            gundeslist[0].SetGunDes(attackdes, attackdes);

            // Rows 1 to n pair each attribute at the current star level with the same attribute at
            // max stars; rows past maxlist.Count are hidden. currectlist must have at least
            // maxlist.Count entries. Example: 3 max entries and 5 rows fill rows 1 to 3 and hide
            // row 4.
            List<GunDes> maxlist = gun.GetGunAttibuteList(gd.MaxStars);
            List<GunDes> currectlist = gun.GetGunAttibuteList(gd.gunStarsLevel);
            for (int i = 1; i < gundeslist.Length; i++)
            {
                if (i < maxlist.Count + 1)
                {
                    gundeslist[i].SetGunDes(currectlist[i - 1], maxlist[i - 1]);
                }
                else
                {
                    gundeslist[i].gameObject.SetActive(false);
                }
            }

            // Button interactivity and the hint badges below come straight from GunData flags.
            if (m_gundata.CanPlusLevelUp)
            {
                pluslevelbtn.interactable = true;
            }
            else
            {
                pluslevelbtn.interactable = false;
            }
            if (m_gundata.CanStarLevelUp)
            {
                starslevelbtn.interactable = true;
            }
            else
            {
                starslevelbtn.interactable = false;
            }
            if (m_gundata.CanBaseLevelUp)
            {
                baselevelbtn.interactable = true;
            }
            else
            {
                baselevelbtn.interactable = false;
            }

            if (m_gundata.NeedBaseLevelUp)
            {
                basetips.gameObject.SetActive(true);
            }
            else
            {
                basetips.gameObject.SetActive(false);
            }
            if (m_gundata.NeedPlusLevelUp)
            {
                plustips.gameObject.SetActive(true);
            }
            else
            {
                plustips.gameObject.SetActive(false);
            }
            if (m_gundata.NeedStarsLevelUp)
            {
                starstips.gameObject.SetActive(true);
            }
            else
            {
                starstips.gameObject.SetActive(false);
            }

            // The previous preview is removed so that only one model sits under gunanchor.
            if (m_gun != null)
            {
                Destroy(m_gun);
            }
            // With worldPositionStays false the instance is parented in gunanchor's space, and its
            // local position is then zeroed.
            m_gun = Instantiate(gd.GetGunObj(), gunanchor, false);
            m_gun.transform.localPosition = Vector3.zero;
            m_gun.transform.localRotation = new Quaternion();
            // The added RotateXYZ spins the preview, with ZSpeed set to 90.
            RotateXYZ rotator = m_gun.AddComponent<RotateXYZ>();
            rotator.ZSpeed = 90;

            // The layer is applied to the whole hierarchy, because setting it on the root alone
            // would leave the children on their prefab layers.
            SetEffLayer(m_gun, LayerMask.NameToLayer("UI_hero"));

            // Before tutorial step 6 the three level-up buttons are hidden.
            if (GameManager.GetGameManager().GetTutoriolStep() < 6)
            {
                pluslevelbtn.gameObject.SetActive(false);
                starslevelbtn.gameObject.SetActive(false);
                baselevelbtn.gameObject.SetActive(false);
            }
            else
            {
                pluslevelbtn.gameObject.SetActive(true);
                starslevelbtn.gameObject.SetActive(true);
                baselevelbtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Recursively assigns layer to eff and then to each descendant, depth first.
        /// </summary>
        private void SetEffLayer(GameObject eff, int layer)
        {
            eff.layer = layer;
            for (int i = 0; i < eff.transform.childCount; i++)
            {
                SetEffLayer(eff.transform.GetChild(i).gameObject, layer);
            }
        }

        /// <summary>
        /// Removes this page from the UI stack, then sends RefreshUI to the calling page. With
        /// SendMessage's default options, that page needs a RefreshUI method or Unity logs an
        /// error.
        /// </summary>
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            if (m_callpage != null)
            {
                m_callpage.SendMessage("RefreshUI");
            }
        }

        public void SetCallPage(GameObject go)
        {
            m_callpage = go;
        }

        /// <summary>
        /// Slots 1, 2 and 3 map to red, yellow and blue. A filled slot (id &gt; 0) opens the plugin
        /// info page. An empty slot opens the chooser with the unequipped plugins of the slot's
        /// colour, and this page is passed to it as the owner.
        /// </summary>
        public void PluginBtnClick(int index)
        {
            int pluginid = 0;
            m_pluginindex = index;
            PluginColor pc = PluginColor.Null;
            switch (index)
            {
                case 1:
                    pc = PluginColor.Red;
                    pluginid = m_gundata.plugin1;
                    break;
                case 2:
                    pc = PluginColor.Yellow;
                    pluginid = m_gundata.plugin2;
                    break;
                case 3:
                    pc = PluginColor.Blue;
                    pluginid = m_gundata.plugin3;
                    break;
                default:
                    break;
            }

            if (pluginid > 0)
            {
                AutoGameControl.GetIns().uigame.AddTopUI(plugininforui).GetComponent<UIPluginInfor>().SetPluginData(pluginid);
            }
            else
            {
                List<PluginData> pds = new List<PluginData>();
                pds = PluginManager.GetIns().GetUnequipPluginList();
                // Bitwise AND keeps a plugin whose Color shares a flag with the slot colour. i
                // only advances when an item stays, because RemoveAt shifts the next item into
                // index i.
                for (int i = 0; i < pds.Count;)
                {
                    if ((pds[i].Color & pc) > 0)
                    {
                        i++;
                    }
                    else
                    {
                        pds.RemoveAt(i);
                    }
                }

                AutoGameControl.GetIns().uigame.AddTopUI(choosepluginui).GetComponent<UIChoosePlugin>().SetChoosePage(gameObject, pds);
            }
        }

        /// <summary>
        /// Uses the same colour filter as PluginBtnClick. A filled slot opens the swap page with
        /// its current plugin and the candidates, instead of the info page.
        /// </summary>
        public void ChangePluginBtnClick(int index)
        {
            m_pluginindex = index;
            PluginColor pc = PluginColor.Null;
            switch (index)
            {
                case 1:
                    pc = PluginColor.Red;
                    break;
                case 2:
                    pc = PluginColor.Yellow;
                    break;
                case 3:
                    pc = PluginColor.Blue;
                    break;
                default:
                    break;
            }

            List<PluginData> pds = new List<PluginData>();
            pds = PluginManager.GetIns().GetUnequipPluginList();
            for (int i = 0; i < pds.Count;)
            {
                if ((pds[i].Color & pc) > 0)
                {
                    i++;
                }
                else
                {
                    pds.RemoveAt(i);
                }
            }

            // m_pluginindex equals index at this point, so this switch reads the slot that was
            // just clicked.
            int pluginid = 0;
            switch (m_pluginindex)
            {
                case 1:
                    pluginid = m_gundata.plugin1;
                    break;
                case 2:
                    pluginid = m_gundata.plugin2;
                    break;
                case 3:
                    pluginid = m_gundata.plugin3;
                    break;
                default:
                    break;
            }

            if (pluginid > 0)
            {

                AutoGameControl.GetIns().uigame.AddTopUI(swappluginui).GetComponent<UISwapPlugin>().SetChoosePage(gameObject,PluginManager.GetIns().GetPluginByID(pluginid), pds);
            }
            else
            {
                AutoGameControl.GetIns().uigame.AddTopUI(choosepluginui).GetComponent<UIChoosePlugin>().SetChoosePage(gameObject, pds);
            };

            
        }

        /// <summary>
        /// Spawns one effect for each skill the gun has, at that row's icon world position, and
        /// destroys each after 1.5 seconds.
        /// </summary>
        public void PlayResetSkillEffect()
        {
            for (int i = 0; i < skillinfors.Length; i++)
            {
                if (i < m_gundata.gunSkillList.Count)
                {
                    GameObject go = Instantiate(resetskilleffect, transform);
                    go.transform.position = skillinfors[i].skillicon.transform.position;
                    Destroy(go, 1.5f);
                }
            }
        }

        public void ResetSkillBtnClick()
        {
            AutoGameControl.GetIns().uigame.AddTopUI(resetskillui).GetComponent<UIResetGunSkill>().SetGunData(m_gundata, this);
        }

        public void BaseLevelUpClick()
        {
            AutoGameControl.GetIns().uigame.AddTopUI(baselevelupui).GetComponent<UIGunBaseLevelUp>().SetGunData(m_gundata);
        }

        public void PlusLevelUpClick()
        {
            AutoGameControl.GetIns().uigame.AddTopUI(pluslevelupui).GetComponent<UIGunPlusLevelUp>().SetGunData(m_gundata);
        }

        public void StarLevelUpClick()
        {
            AutoGameControl.GetIns().uigame.AddTopUI(starlevelupui).GetComponent<UIGunStarLevelUp>().SetGunData(m_gundata);
        }

        /// <summary>
        /// If fewer guns are equipped than the maximum, this gun takes position glist.Count + 1
        /// (with 2 equipped, position 3). The data is then saved, the page redrawn and the hero's
        /// weapon reloaded. When every place is taken, the equip page opens for this gun instead.
        /// </summary>
        public void EquipClick()
        {
            List<GunData> glist = GunManager.GetIns().GetEquipGunList();
            if(glist.Count < GameManager.GetGameManager().GetPlayerEquepMaxNumber())
            {
                GunManager.GetIns().SetGunEquip(m_gundata.gunid, glist.Count + 1);
                GunManager.GetIns().SaveGunData();
                SetGunInfor(m_gundata);
                AutoGameControl.GetIns().currectHero.ReLoadWeapon();
                AutoGameControl.GetIns().uigame.SwapBtnShowCheck();
            }
            else
            {
                AutoGameControl.GetIns().uigame.AddTopUI(equipgunui).GetComponent<UIEquipGun>().SetEquipInfor(m_gundata);
            }
        }

        /// <summary>
        /// Redraws the whole page from m_gundata.
        /// </summary>
        public void OnShowEnd()
        {
            SetGunInfor(m_gundata);
        }

        /// <summary>
        /// Writes pd into the slot remembered by the last PluginBtnClick or ChangePluginBtnClick;
        /// any other slot value only triggers the saves. Both gun and plugin data are saved, and
        /// the page is not redrawn here.
        /// </summary>
        public void OnChoosePlugin(PluginData pd)
        {
            switch (m_pluginindex)
            {
                case 1:
                    m_gundata.SetPlugin1(pd.pluginID);
                    break;
                case 2:
                    m_gundata.SetPlugin2(pd.pluginID);
                    break;
                case 3:
                    m_gundata.SetPlugin3(pd.pluginID);
                    break;
                default:
                    break;
            }

            GunManager.GetIns().SaveGunData();
            PluginManager.GetIns().SavePluginInfor();
        }
    }
}
