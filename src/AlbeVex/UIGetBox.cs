/*
 * Shows the rewards of one section box by its id, lets the player claim them once, and plays a
 * claim animation. SetBoxInforData stores the box id, the calling page and the unlock flag, and
 * then ResetBoxData rebuilds one item for each real reward and sets the button from the saved
 * claim flag. OnGetBtnClik grants the rewards if that flag is still zero, saves it as 1, refreshes
 * the panel and starts GetCollect. GetCollect floats a copy of each item above it, with an effect
 * and a sound, one every m_NextTime seconds. CloseUI removes the panel and sends ResetBoxButton to
 * the calling page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class UIGetBox : MonoBehaviour
    {
        public GameObject uishopbuyeffectshow;
        public float m_MoveUpDistance = 2.0f;
        public float m_MoveUpSpeed = 2.0f;
        public float m_NextTime = 0.5f;
        public float m_Height = 1.1f;
        public GameObject content;
        public Button getBtn;
        public Text getBtnText;
        public UIBoxItem m_BoxItme;

        public GameObject collectionContent;
        public UIBoxItem m_collectionItem;

        public AudioClip awakesound;

        public GameObject tx_huoquEffect;

        /// <summary>
        /// Decides whether an unclaimed box can be claimed; once the claim flag is set it has no
        /// effect.
        /// </summary>
        private bool m_unlcok;
        private int m_boxid;
        /// <summary>
        /// The page that opened this panel; it must be set before CloseUI, which sends it a
        /// message.
        /// </summary>
        private GameObject m_callpage;

        /// <summary>
        /// m_list holds the shown reward items in reward order, and m_collectlist holds the
        /// floating copies made by the running claim animation.
        /// </summary>
        private List<UIBoxItem> m_list = new List<UIBoxItem>();
        private List<UIBoxItem> m_collectlist = new List<UIBoxItem>();

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetBoxInforData(int boxid, GameObject callui, bool unlock)
        {
            m_unlcok = unlock;
            m_callpage = callui;
            m_boxid = boxid;

            ResetBoxData();
        }

        /// <summary>
        /// Rewards with a Null type or an id of 0 are skipped, so m_list can be shorter than
        /// rewardlist.
        /// </summary>
        public void ResetBoxData()
        {
            SectionBoxData sbd = LevelConfig.GetIns().GetSectionBoxData(m_boxid);

            for (int i = 0; i < m_list.Count; i++)
            {
                Destroy(m_list[i].gameObject);
            }
            m_list.Clear();
            m_BoxItme.gameObject.SetActive(false);

            for (int i = 0; i < sbd.rewardlist.Count; i++)
            {
                if (sbd.rewardlist[i].loottype != LootRewardType.Null && sbd.rewardlist[i].id != 0)
                {
                    UIBoxItem go = Instantiate<UIBoxItem>(m_BoxItme, content.transform, false);
                    go.gameObject.SetActive(true);
                    go.SetItemData(sbd.rewardlist[i]);
                    m_list.Add(go);
                }
            }

            // A saved value above zero means the box was claimed, and this wins over the unlock
            // flag; otherwise the button is enabled only when unlocked.
            if (GameManager.GetGameManager().GetSectionBoxReward(m_boxid) > 0)
            {
                getBtnText.text = "已领取";
                getBtn.interactable = false;
            }
            else
            {
                getBtn.gameObject.SetActive(true);
                if (m_unlcok)
                {
                    getBtnText.text = "领取";
                    getBtn.interactable = true;
                }
                else
                {
                    getBtnText.text = "未解锁";
                    getBtn.interactable = false;
                }
            }
        }

        public void OnGetBtnClik()
        {
            SectionBoxData sbd = LevelConfig.GetIns().GetSectionBoxData(m_boxid);

            // Because of this flag check, a repeat click grants nothing, although the animation
            // still plays.
            if (GameManager.GetGameManager().GetSectionBoxReward(m_boxid) == 0)
            {
                sbd.AddReward();
                GameManager.GetGameManager().SetSectionBoxReward(m_boxid, 1);
            }
            
            ResetBoxData();

            StartCoroutine(GetCollect(sbd));
        }

        public void CloseUI()
        {
            AutoGameControl.GetIns().uigame.RemoveUI(gameObject);
            // Lets the calling page refresh its box button once this panel has been removed.
            m_callpage.SendMessage("ResetBoxButton");
        }
        
        IEnumerator GetCollect(SectionBoxData sbd)
        {
            for (int i = 0; i < m_collectlist.Count; i++)
            {
                Destroy(m_collectlist[i].gameObject);
            }
            m_collectlist.Clear();
            m_BoxItme.gameObject.SetActive(false);
            // Waits one frame so the Destroy calls above take effect before new copies are made.
            yield return 0;

            for (int i = 0; i < sbd.rewardlist.Count; i++)
            {
                if (sbd.rewardlist[i].loottype != LootRewardType.Null && sbd.rewardlist[i].id != 0)
                {
                    UIBoxItem ubi = Instantiate<UIBoxItem>(m_collectionItem, collectionContent.transform, false);

                    // m_list holds only the rewards shown, in order, so this reward's item is the
                    // one at the count of items made so far; skipped entries do not shift it.
                    ubi.transform.position = m_list[m_collectlist.Count].transform.position + Vector3.up * m_Height;

                    Tweener tweener = ubi.transform.DOBlendableMoveBy(Vector3.up * m_MoveUpDistance, m_MoveUpSpeed);

                    GameObject eff = Instantiate(tx_huoquEffect, m_list[m_collectlist.Count].transform);
                    // The effect sits on the first child of the matching shown item and is removed
                    // after 1 s.
                    eff.transform.position = m_list[m_collectlist.Count].transform.GetChild(0).position;
                    Destroy(eff, 1.0f);

                    ubi.gameObject.SetActive(true);

                    ubi.SetItemData(sbd.rewardlist[i]);

                    m_collectlist.Add(ubi);

                    GameSound.GetIns().PlaySound(awakesound);
                    // Each copy lives for 0.7 s while its tween moves it m_MoveUpDistance up over
                    // m_MoveUpSpeed seconds. With the default of 2.0 for both, the copy is
                    // destroyed before the move ends.
                    Destroy(ubi.gameObject, 0.7f);
                    yield return new WaitForSeconds(m_NextTime);
                }
            }
        }
    }
}
