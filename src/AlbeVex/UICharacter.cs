/*
 * Shows the current hero's attribute rows and a set of gun slots, and lets the player switch,
 * replace or fill a slot. Awake reads the hero and its attribute descriptions. Start sets the
 * buttons from the scene and tutorial step, lights the slot of the chosen equipped gun, then
 * builds the slots with InitGun and the rows with ReLoadCharacterList. Slot index i always maps to
 * equip state i + 1 in GunManager, and m_gunindex and m_chooseindex carry the lit slot and the
 * slot being filled across calls. UIChooseGun calls back into this object by name through
 * RefreshUI and OnChooseGun.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UICharacter : MonoBehaviour
    {
        public GameObject content;
        public GameObject contentItem;
        /// <summary>
        /// Gap added under each attribute row when the scroll content height is computed.
        /// </summary>
        public int m_Spacing;
        public Button cloBtn;
        public GameObject swapgunui;
        public GameObject choosegunui;
        public GameObject gunboardui;
        /// <summary>
        /// Only its length is used, as the bound of the highlight loops, so lightImage and dimImage
        /// need at least this many entries.
        /// </summary>
        public GameObject[] gunboard;
        /// <summary>
        /// Slot i shows the equipped gun whose equepState is i + 1; InitGun hides every slot that
        /// has no such gun.
        /// </summary>
        public GameObject[] itemgun;
        public GameObject[] lightImage;
        public GameObject[] dimImage;
        public Text heroName;
        public UIChracterItem m_chracteritem;
        Hero actor;
        /// <summary>
        /// Row count, taken from m_AttDes.Count; UpdateHeroAttribute also uses it as the number of
        /// old rows to destroy.
        /// </summary>
        public int m_ItemNum;
        public List<UIChracterItem> characterItemList;
        public Button ReplaceBtn;
        public Button LookBtn;
        public Image lockImage;
        List<GunData> gdata;//已装备枪械
        List<int> gdatalist;
        GunData m_choosegundata;//选中的枪械
        /// <summary>
        /// Zero-based index of the lit slot, whose gun is held in m_choosegundata; it stays 0 when
        /// nothing is equipped.
        /// </summary>
        int m_gunindex;
        /// <summary>
        /// Slot opened from an empty-slot tap; OnChooseGun1 and RefreshGun write the new gun into
        /// this slot.
        /// </summary>
        int m_chooseindex;
        private List<AttDes> m_AttDes;

        /// <summary>
        /// Reads the hero before Start so the descriptions and row count exist when the rows are
        /// built; the name is set as a text id on a UIText component, not as literal text.
        /// </summary>
        void Awake()
        {
            actor = AutoGameControl.GetIns().currectHero;
            m_AttDes = actor.GetHeroAttributeDesList();
            m_ItemNum = m_AttDes.Count;
            heroName.GetComponent<UIText>().textid = actor.heronameid;
        }

        // Use this for initialization
        void Start()
        {
            // Replace and look are enabled only in the scene named "archor" and only once the
            // tutorial step is 6 or more; any other scene, or an earlier step, leaves them off.
            if (SceneManager.GetActiveScene().name == "archor")
            {
                if (GameManager.GetGameManager().GetTutoriolStep() < 6)
                {
                    ReplaceBtn.interactable = false;
                    LookBtn.interactable = false;
                }
                else
                {
                    ReplaceBtn.interactable = true;
                    LookBtn.interactable = true;
                }
            }
            else
            {
                ReplaceBtn.interactable = false;
                LookBtn.interactable = false;
            }
            gdata = GunManager.GetIns().GetEquipGunList();
            // The lock image stays shown unless the equip limit is exactly 3.
            if (GameManager.GetGameManager().GetPlayerEquepMaxNumber() == 3)
            {
                lockImage.gameObject.SetActive(false);
            }
            if (gdata.Count > 0)
            {
                // GetEquipChooseIndex indexes the equipped list, and that gun's equepState minus
                // one gives the slot. For example, state 2 lights slot 1 and loads its skills and
                // stats, while every other slot gets its dim image.
                m_gunindex = gdata[GunManager.GetIns().GetEquipChooseIndex()].equepState - 1;
                for (int i = 0; i < itemgun.Length; i++)
                {
                    if (i == m_gunindex)
                    {
                        lightImage[i].gameObject.SetActive(true);
                        itemgun[i].GetComponent<UICharacterGunItem>().SetGunInfo(GunManager.GetIns().GetGunByEquidState(i + 1));
                    }
                    else
                    {
                        dimImage[i].gameObject.SetActive(true);
                    }
                }
            }

            // InitGun has to run after m_gunindex is set, because it fills the lit slot's detail
            // and m_choosegundata from that index.
            InitGun();
            ReLoadCharacterList(m_ItemNum);
        }

        // Update is called once per frame
        void Update()
        {


        }

        /// <summary>
        /// Sets the content height to (template height + m_Spacing) × m_ItemNum, so 60-pixel rows
        /// with 10 spacing and 8 rows give 560. It then clones the template num times under
        /// content, filling each clone from m_AttDes[j], so num must not exceed m_AttDes.Count. The
        /// template is hidden afterward so only the clones show.
        /// </summary>
        public void ReLoadCharacterList(int num)
        {
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((m_chracteritem.GetComponent<RectTransform>().sizeDelta.y + m_Spacing) * m_ItemNum));

            for (int j = 0; j < num; j++)
            {
                UIChracterItem go = Instantiate(m_chracteritem, content.transform, false);
                go.transform.parent = content.transform;
                go.SetInfo(m_AttDes[j].namestr, m_AttDes[j].valuestr);
                characterItemList.Add(go);
            }
            m_chracteritem.gameObject.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the rows after a weapon change. DestroyImmediate removes the old clones in the
        /// same frame. The template is shown again so new clones come out active, and the
        /// description count may change before the rows are rebuilt.
        /// </summary>
        public void UpdateHeroAttribute()
        {
            for (int j = 0; j < m_ItemNum; j++)
            {
                DestroyImmediate(characterItemList[j].gameObject);
            }
            m_chracteritem.gameObject.SetActive(true);
            m_AttDes = actor.GetHeroAttributeDesList();
            
            m_ItemNum = m_AttDes.Count;
            characterItemList.Clear();
            ReLoadCharacterList(m_ItemNum);
        }

        /// <summary>
        /// Outside the "archor" scene, base time is 0 while this panel is enabled and goes back to
        /// 1 when it is disabled; inside that scene, time is left alone.
        /// </summary>
        void OnEnable()
        {
            if (SceneManager.GetActiveScene().name != "archor")
                TimeManager.GetIns().SetBaseTime(0f);
        }

        void OnDisable()
        {
            if (SceneManager.GetActiveScene().name != "archor")
                TimeManager.GetIns().SetBaseTime(1f);

        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }

        /// <summary>
        /// Opens the swap panel on top, passing the lit slot's gun and this object so that panel
        /// can send OnChooseGun and RefreshUI back.
        /// </summary>
        public void OnReplaceBtnClick()
        {
            GameObject go = AutoGameControl.GetIns().uigame.AddTopUI(swapgunui);
            go.GetComponent<UIChooseGun>().SetUpGunItem(m_choosegundata, gameObject);
        }

        public void OnChooseNullGun()
        {
            GameObject go = AutoGameControl.GetIns().uigame.AddTopUI(choosegunui);
        }

        /// <summary>
        /// Pushes the gun board for the lit slot's gun and gives it this page as the page that
        /// called it.
        /// </summary>
        public void OnLookBtnClick()
        {
            GameObject go = AutoGameControl.GetIns().uigame.PushUI(gunboardui);
            go.GetComponent<UIGunBoard>().SetGunInfor(m_choosegundata);
            go.GetComponent<UIGunBoard>().SetCallPage(gameObject);
        }

        /// <summary>
        /// Handles a tap on a slot. If the slot shows a gun, that slot is lit, its detail loaded
        /// and its gun made current, and the hero swaps to it. If the slot is empty and the
        /// equipped count is under the limit, the slot is remembered and the empty-slot picker
        /// opens. Otherwise only a log line is printed.
        /// </summary>
        public void OnChooseGunClick(int index)
        {
            // The list is read again because a swap or fill may have changed it since the last
            // read.
            gdata = GunManager.GetIns().GetEquipGunList();
            if (itemgun[index].gameObject.activeSelf)
            {
                m_gunindex = index;
                for (int i = 0; i < gunboard.Length; i++)
                {
                    if (i == index)
                    {
                        dimImage[i].gameObject.SetActive(false);
                        lightImage[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        lightImage[i].gameObject.SetActive(false);
                        dimImage[i].gameObject.SetActive(true);
                    }
                }
                itemgun[index].GetComponent<UICharacterGunItem>().SetGunInfo(GunManager.GetIns().GetGunByEquidState(index + 1));
                 m_choosegundata = GunManager.GetIns().GetGunByEquidState(index + 1);
                for (int i = 0; i < gdata.Count; i++)
                {
                    // SwapWeapon takes a position in the equipped list, not a slot. If the list
                    // holds states 3 and 1 and slot 0 is tapped, position 1 is passed.
                    if (gdata[i].equepState == m_gunindex + 1)
                    {
                        AutoGameControl.GetIns().currectHero.SwapWeapon(i);
                        break;
                    }
                }
            }

            else if (gdata.Count < GameManager.GetGameManager().GetPlayerEquepMaxNumber())
            {
                // With a limit of 2, a tap on the empty slot 2 does nothing.
                if (GameManager.GetGameManager().GetPlayerEquepMaxNumber() == 2)
                {
                    if (index != 2)
                    {
                        m_chooseindex = index;
                        GameObject go = AutoGameControl.GetIns().uigame.AddTopUI(choosegunui);
                        go.GetComponent<UIChooseGun1>().SetInfo(gameObject);
                    }
                }
                else if (GameManager.GetGameManager().GetPlayerEquepMaxNumber() == 3)
                {
                    m_chooseindex = index;
                    GameObject go = AutoGameControl.GetIns().uigame.AddTopUI(choosegunui);
                    go.GetComponent<UIChooseGun1>().SetInfo(gameObject);
                }

            }
            else
            {
                print("未解锁");
            }
            // Runs after every tap, including ignored ones, so the attribute rows follow the
            // current weapon.
            UpdateHeroAttribute();
        }

        /// <summary>
        /// Runs after an empty slot is filled. If slot index is visible, it takes the highlight,
        /// and the slot in m_chooseindex gets its frame, its detail and the current gun.
        /// OnChooseGun1 passes m_chooseindex as index, so both name the same slot.
        /// </summary>
        public void RefreshGun(int index)
        {
            if (itemgun[index].gameObject.activeSelf)
            {
                m_gunindex = index;
                for (int i = 0; i < gunboard.Length; i++)
                {
                    if (i == index)
                    {
                        dimImage[i].gameObject.SetActive(false);
                        lightImage[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        lightImage[i].gameObject.SetActive(false);
                        dimImage[i].gameObject.SetActive(true);
                    }
                }
                itemgun[m_chooseindex].GetComponent<UICharacterGunItem>().SetInfor(GunManager.GetIns().GetGunByEquidState(m_chooseindex + 1));
                itemgun[m_chooseindex].GetComponent<UICharacterGunItem>().SetGunInfo(GunManager.GetIns().GetGunByEquidState(m_chooseindex + 1));
                m_choosegundata = GunManager.GetIns().GetGunByEquidState(m_chooseindex + 1);
            }
        }

        /// <summary>
        /// Redraws the slots, then replays a tap on the lit slot, so the hero's weapon and the
        /// attribute rows follow the new equip state.
        /// </summary>
        public void RefreshUI()
        {
            InitGun();
            OnChooseGunClick(m_gunindex);
        }

        /// <summary>
        /// Hides every slot, then shows and frames the slot of each equipped gun at equepState − 1,
        /// so each state must lie in 1..itemgun.Length. Last, it loads the detail and current gun
        /// of slot m_gunindex.
        /// </summary>
        public void InitGun()
        {
            gdata = GunManager.GetIns().GetEquipGunList();

            for (int i = 0; i < itemgun.Length; i++)
            {
                itemgun[i].gameObject.SetActive(false);
            }
            for (int j = 0; j < gdata.Count; j++)
            {
                itemgun[gdata[j].equepState - 1].gameObject.SetActive(true);
                itemgun[gdata[j].equepState - 1].GetComponent<UICharacterGunItem>().SetInfor(gdata[j]);
            }
            itemgun[m_gunindex].GetComponent<UICharacterGunItem>().SetGunInfo(GunManager.GetIns().GetGunByEquidState(m_gunindex + 1));
            m_choosegundata = GunManager.GetIns().GetGunByEquidState(m_gunindex + 1);
        }

        /// <summary>
        /// Puts gd into the lit slot: gd gets state m_gunindex + 1, the old gun gets state 0, the
        /// data is saved, the hero reloads its weapons and the swap button is checked again.
        /// m_choosegundata has to be read before InitGun, because InitGun sets it to the new gun.
        /// </summary>
        public void OnChooseGun(GunData gd)
        {
            GunManager.GetIns().SetGunEquip(gd.gunid, m_gunindex + 1);
            GunManager.GetIns().SetGunEquip(m_choosegundata.gunid, 0);
            GunManager.GetIns().SaveGunData();
            AutoGameControl.GetIns().currectHero.ReLoadWeapon();
            AutoGameControl.GetIns().uigame.SwapBtnShowCheck();
            InitGun();
            GunManager.GetIns().SaveGunData();
        }
        /// <summary>
        /// Fills slot m_chooseindex with gd and saves. The slot is made active before RefreshGun,
        /// which only acts on an active slot.
        /// </summary>
        public void OnChooseGun1(GunData gd)
        {
            GunManager.GetIns().SetGunEquip(gd.gunid, m_chooseindex + 1);
            GunManager.GetIns().SaveGunData();
            AutoGameControl.GetIns().currectHero.ReLoadWeapon();
            AutoGameControl.GetIns().uigame.SwapBtnShowCheck();
            itemgun[m_chooseindex].gameObject.SetActive(true);
            RefreshGun(m_chooseindex);
            GunManager.GetIns().SaveGunData();
        }
    }
}
