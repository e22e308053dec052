/*
 * Plays the reward-opening sequence for a box and shows the matching reward cards. SetShowData
 * builds a UI card and a 3D model for each reward, then starts the ShowObject coroutine. That
 * coroutine raises and opens the box if one was given, and pops each model in turn. It then shows
 * the card board that fits the reward count and reveals the close button. All models and the
 * effect are put on the UI_hero layer through SetEffLayer.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
   public class UIPackageShow : MonoBehaviour
    {
        public Button closebtn;
        public GameObject showeffect;
        public Camera viewcamera;
        public Transform boxanchor;
        /// <summary>
        /// Templates for each reward kind. Awake hides them and SetShowData clones them, so the
        /// originals stay hidden and are never filled.
        /// </summary>
        public UIPluginItem pluginite;
        public UIComponItem componitem;
        public UIGunItem gunitem;
        public UIGunPieceItem gunpieceitem;
        public UICurrecyItem currecyitem;
        public Transform viewboard;
        /// <summary>
        /// With one reward the card goes under oneboard. With several rewards, guns go under
        /// tenboard2 and every other kind goes under tenboard1.
        /// </summary>
        public Transform oneboard;
        public Transform tenboard1;
        public Transform tenboard2;
        /// <summary>
        /// 3D models created in SetShowData, one per handled reward. They stay unparented until
        /// ShowObject moves them under boxanchor and destroys them.
        /// </summary>
        private List<GameObject> m_objlist;
        private List<GameObject> m_uiobjlist;
        void Awake()
        {
            // The close button stays hidden until ShowObject has finished the whole sequence.
            closebtn.gameObject.SetActive(false);
            pluginite.gameObject.SetActive(false);
            componitem.gameObject.SetActive(false);
            gunitem.gameObject.SetActive(false);
            gunpieceitem.gameObject.SetActive(false);
            currecyitem.gameObject.SetActive(false);
            oneboard.gameObject.SetActive(false);
            tenboard1.gameObject.SetActive(false);
            tenboard2.gameObject.SetActive(false);

            m_objlist = new List<GameObject>();
            m_uiobjlist = new List<GameObject>();
        }
        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
        }
        //show box
        public void SetShowData(GameObject box, List<LootData> rewardlist)
        {


            for (int i=0;i<rewardlist.Count;i++)
            {
                // The anchor is picked per reward from the total count, so a single gun still
                // lands on oneboard.
                Transform anchor = oneboard;
                if (rewardlist.Count > 1)
                {
                    if (rewardlist[i].loottype == LootRewardType.Gun)
                    {
                        anchor = tenboard2;
                    }
                    else
                    {
                        anchor = tenboard1;
                    }
                }
                switch (rewardlist[i].loottype)
                {
                    case LootRewardType.Currecy:
                        UICurrecyItem currecyItem = Instantiate<UICurrecyItem>(currecyitem, anchor, false);
                        currecyItem.gameObject.SetActive(true);
                        currecyItem.SetCurrecyData((CurrencyType)rewardlist[i].Sid, rewardlist[i].count);
                        m_uiobjlist.Add(currecyItem.gameObject);
                        // The currency id is used as a 1-based index into currecyobjs: id 1 picks
                        // element 0.
                        m_objlist.Add(Instantiate<GameObject>(LootConfig.GetIns().currecyobjs[rewardlist[i].id-1]));
                        break;
                    case LootRewardType.Compon:

                        UIComponItem componItem = Instantiate<UIComponItem>(componitem, anchor, false);
                        componItem.gameObject.SetActive(true);
                        ComponData cd = ComponManager.GetIns().GetComponByID(rewardlist[i].Sid);
                        componItem.SetComponInfor(cd, rewardlist[i].count, gameObject);
                        m_uiobjlist.Add(componItem.gameObject);
                        m_objlist.Add(Instantiate<GameObject>(cd.Obj));
                        break;
                    case LootRewardType.Gun:

                        UIGunItem g = Instantiate<UIGunItem>(gunitem, anchor, false);
                        g.gameObject.SetActive(true);
                        GunData gd = GunManager.GetIns().GetGunByID(rewardlist[i].Sid);
                        g.SetInfor(gd, null);
                        // When RlootType is GunPiece, the gun card's part widgets are reset. The
                        // part icon is hidden, any tween on the fill image is killed, and the fill
                        // is set full and white. The count label comes from text 790.
                        if(rewardlist[i].RlootType== LootRewardType.GunPiece)
                        {
                            g.particon.gameObject.SetActive(false);
                            g.partpic.DOKill();
                            g.partpic.color = Color.white;
                            g.partpic.fillAmount = 1f;
                            // Every "%s" in the text is replaced with the count; for a count of 5
                            // it becomes "5".
                            g.partcount.text = TextConfig.GetIns().GetText(790).Replace("%s",""+rewardlist[i].count);
                        }
                      
                        m_uiobjlist.Add(g.gameObject);
                        m_objlist.Add(Instantiate<GameObject>(gd.GetGunObj()));
                        break;
                    case LootRewardType.Plugin:
                        UIPluginItem pg = Instantiate<UIPluginItem>(pluginite, anchor, false);
                        pg.gameObject.SetActive(true);
                        PluginData pd = PluginManager.GetIns().GetPluginByID(rewardlist[i].Sid);
                        pg.SetPluginInfor(pd, gameObject);
                        m_uiobjlist.Add(pg.gameObject);
                        m_objlist.Add(Instantiate<GameObject>(pd.Obj));
                        break;
                    case LootRewardType.GunPiece:


                        UIGunPieceItem gp = Instantiate<UIGunPieceItem>(gunpieceitem, anchor, false);
                        gp.gameObject.SetActive(true);
                        GunData gdp = GunManager.GetIns().GetGunByID(rewardlist[i].Sid);
                        gp.SetGunpieceData(gdp, rewardlist[i].count);
                        m_uiobjlist.Add(gp.gameObject);
                        m_objlist.Add(Instantiate<GameObject>(gdp.GetPieceObj()));
                        break;
                    // Unknown reward types add no card and no model, so the model list can be
                    // shorter than the reward list.
                    default:
                        break;
                }   
            }
            StartCoroutine(ShowObject(box, m_objlist));
        }
        IEnumerator ShowObject(GameObject box, List<GameObject> showlist)
        {
            // Waits one frame before any spawning.
            yield return null;
            if (box != null)
            {
                var boxobj = Instantiate<GameObject>(box, boxanchor, false);
                // The box starts at local y -20 and tweens up to -1 in 0.5 s. The following 0.5 s
                // wait lets the rise finish before the box opens.
                boxobj.transform.localPosition = new Vector3(0, -20, 0);
                boxobj.transform.localRotation = new Quaternion();
                SetEffLayer(boxobj, LayerMask.NameToLayer("UI_hero"));
                boxobj.transform.DOLocalMove(new Vector3(0, -1, 0), 0.5f);
                yield return new WaitForSeconds(0.5f);
                // Enabling this component lets its Start run now if it has not run yet, which
                // plays its awake sound as the box opens.
                boxobj.GetComponent<UIPlaySoundMusic>().enabled = true;
                // The Animator is expected on the box's first child. The 2 s wait gives the "open"
                // clip time before the rewards appear.
                boxobj.transform.GetChild(0).GetComponent<Animator>().Play("open");
                yield return new WaitForSeconds(2f);
            }

            // Each model gets a 2 s effect, scales from 0 to 1 in 0.3 s and is destroyed after 0.4
            // s. The next one follows 0.5 s later, so ten rewards take about 5 s after the box.
            for (int i = 0; i < showlist.Count; i++)
            {
                var obj = Instantiate<GameObject>(showeffect, boxanchor, false);
                obj.transform.localPosition = new Vector3(0, -0.5f, 0);
                obj.transform.localRotation = new Quaternion();
                SetEffLayer(obj, LayerMask.NameToLayer("UI_hero"));
                Destroy(obj, 2f);
                // Setting parent keeps the world position, so the local position, rotation and
                // scale are set right after.
                showlist[i].transform.parent = boxanchor;
                showlist[i].transform.localPosition = new Vector3(0, 0.7f, 0);
                showlist[i].transform.localRotation = new Quaternion();
                SetEffLayer(showlist[i], LayerMask.NameToLayer("UI_hero"));
                showlist[i].transform.localScale = new Vector3(0, 0, 0);
                showlist[i].transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutBack);
                Destroy(showlist[i], 0.4f);
                yield return new WaitForSeconds(0.5f);
            }
            // The board layout is chosen from the number of models, not the number of rewards.
            if (showlist.Count > 1)
            {
                oneboard.gameObject.SetActive(false);
                tenboard1.gameObject.SetActive(true);
                tenboard2.gameObject.SetActive(true);
                // Layout input is recalculated first so that preferredWidth includes the gun cards
                // just added. tenboard2 is then sized to exactly that width.
                tenboard2.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
                tenboard2.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tenboard2.GetComponent<HorizontalLayoutGroup>().preferredWidth);


                Vector2 pos = tenboard1.GetComponent<RectTransform>().anchoredPosition;
                // tenboard1 starts 600 units above its place and tenboard2 400 units below. Both
                // slide back to their saved positions over 0.5 s.
                tenboard1.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(0, 600f);
                tenboard1.GetComponent<RectTransform>().DOAnchorPos(pos, 0.5f).SetEase(Ease.OutBack);
                if (tenboard2.transform.childCount > 0)
                {
                    pos = tenboard2.GetComponent<RectTransform>().anchoredPosition;
                    tenboard2.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(0, -400f);
                    tenboard2.GetComponent<RectTransform>().DOAnchorPos(pos, 0.5f).SetEase(Ease.OutBack);
                }
                else
                {
                    // With no gun rewards tenboard2 has no cards and is hidden.
                    tenboard2.gameObject.SetActive(false);
                }

            }
            else
            {
                oneboard.gameObject.SetActive(true);
                tenboard1.gameObject.SetActive(false);
                tenboard2.gameObject.SetActive(false);

            }
            closebtn.gameObject.SetActive(true);
        }
        /// <summary>
        /// Sets the layer on the object and recursively on every descendant, so the whole hierarchy
        /// is on one layer, not just the root.
        /// </summary>
        void SetEffLayer(GameObject eff, int layer)
        {
            eff.layer = layer;
            for (int i = 0; i < eff.transform.childCount; i++)
            {
                SetEffLayer(eff.transform.GetChild(i).gameObject, layer);
            }
        }
        public Button GetTutorialEquepButton()
        {
            return closebtn;
        }
    }
}
