/*
 * Builds and runs a three-tab shop panel. On Awake it fetches the package, gem and gold purchase
 * entries from DataConfig and clones one item per entry into each tab's content strip. It then
 * sizes each strip so every clone fits. The tab handlers swap button sprites, label colours and
 * the active page, and SetPage picks a tab by index or, for an unknown index, by whether a package
 * can still be bought. Closing tells the page recorded by SetCallPage to refresh before the panel
 * is removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIShop : MonoBehaviour
    {
        public TextAsset shopjs;
        public int m_distance = 60;
        public float m_changeDistance = 1.9f;

        public Button closeBtn;
        public Button giftBtn;
        public Button goldBtn;
        public Button rechargeBtn;

        public GameObject uiShop;
        public GameObject giftPage;
        public GameObject goldPage;
        public GameObject rechargePage;
        public GameObject content;
        public GameObject rechargeContent;
        public GameObject goldContent;

        public GameObject giftItem;
        public GameObject rechargeItem;
        public GameObject goldItem;

        public UIGiftItem m_giftItems;
        public UIGiftItem m_rechargeItems;
        public UIGiftItem m_goldItems;
        public float m_giftSpace = 80;
        public float m_rechargeSpace = 100;
        public float m_goldSpace = 100;


        public List<UIGiftItem> giftItemList = new List<UIGiftItem>();
        public List<UIGiftItem> rechargeItemList = new List<UIGiftItem>();
        public List<UIGiftItem> goldItemList = new List<UIGiftItem>();
        public Text giftText;
        public Text rechargeText;
        public Text goldText;
        public Sprite brightSprite;
        public Sprite darkSprite;

        public Text goldtext;
        public Text gemtext;

        /// <summary>
        /// Purchase entries for each tab; they stay null until Awake, so GiftCanBuy, ResetShop and
        /// the ReLoad methods must not run before it.
        /// </summary>
        List<IapData> m_giftDataList = null;
        List<IapData> m_rechargeDataList = null;
        List<IapData> m_goldDataList = null;
        /// <summary>
        /// Page that opened the shop; CloseUI sends it a Refresh message, and while it is null no
        /// page is told.
        /// </summary>
        private GameObject m_callpage = null;
        void Awake()
        {
            RefreshGold();
            // All three data lists must be filled before the ReLoad calls below, which read their
            // Count to size the strips and loop over them.
            m_giftDataList = DataConfig.GetIns().GetIapDataByType(IapType.Package);


            m_rechargeDataList = DataConfig.GetIns().GetIapDataByType(IapType.Gem);


            m_goldDataList = DataConfig.GetIns().GetIapDataByType(IapType.Gold);
            ReLoadGiftList();
            ReLoadRechargeList();
            ReLoadGoldList();
        }
        /// <summary>
        /// 刷新商店信息
        /// </summary>
        public void ResetShop()
        {
            RefreshGold();


            // Only widths are recomputed here from the current entry counts; no items are added or
            // removed. For example, a 200-wide gift item with spacing 80 and 5 packages gives a
            // width of (200 + 80) × 5 = 1400.
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (giftItem.GetComponent<RectTransform>().sizeDelta.x + this.m_giftSpace) * m_giftDataList.Count);
            rechargeContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
            (rechargeItem.GetComponent<RectTransform>().sizeDelta.x + this.m_rechargeSpace) * m_rechargeDataList.Count);
            goldContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
              (goldItem.GetComponent<RectTransform>().sizeDelta.x + this.m_goldSpace) * m_goldDataList.Count);
        }

        //读取礼包信息
        public void ReLoadGiftList()
        {
            // The strip width is the giftItem template's width plus m_giftSpace, times the entry
            // count, so an empty package list gives a zero-width strip.
            content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (giftItem.GetComponent<RectTransform>().sizeDelta.x + this.m_giftSpace) * m_giftDataList.Count);

            for (int i = 0; i < m_giftDataList.Count; i++)
            {
                // Each entry gets its own clone of m_giftItems, bound to its data and back to this
                // shop. Appending keeps list index j matched to data index j only if giftItemList
                // started empty, as it does in the Awake call.
                UIGiftItem go = Instantiate<UIGiftItem>(m_giftItems, content.transform, false);
                go.transform.parent = content.transform;
                go.SetIapData(m_giftDataList[i], this);
                giftItemList.Add(go);
            }
            // The template is hidden after cloning, but ResetShop still reads its RectTransform
            // width.
            giftItem.gameObject.SetActive(false);


            for (int j = 0; j < giftItemList.Count; j++)
            {


                // An entry counts as already bought when GetShopIsBuy returns more than 0.
                int isbuy = GameManager.GetGameManager().GetShopIsBuy(m_giftDataList[j].pid);
                if (isbuy > 0)
                {
                    // Reparenting to uiShop and straight back makes the item the content's last
                    // child, so bought items come after all unbought ones in sibling order.
                    giftItemList[j].transform.parent = this.uiShop.transform;
                    giftItemList[j].transform.parent = content.transform;

                }
            }
        }
        /// <summary>
        /// Uses the same move-to-end round trip as ReLoadGiftList, but it is driven by each item's
        /// own m_isBuy flag instead of GameManager.
        /// </summary>
        public void ReSetGiftList()
        {
            for (int j = 0; j < giftItemList.Count; j++)
            {
                if (giftItemList[j].m_isBuy == true)
                {
                    giftItemList[j].transform.parent = this.uiShop.transform;
                    giftItemList[j].transform.parent = content.transform;

                }
            }
        }
        //读取充值信息
        public void ReLoadRechargeList()
        {
            rechargeContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
              (rechargeItem.GetComponent<RectTransform>().sizeDelta.x + this.m_rechargeSpace) * m_rechargeDataList.Count);

            for (int i = 0; i < m_rechargeDataList.Count; i++)
            {
                UIGiftItem go = Instantiate<UIGiftItem>(m_rechargeItems, rechargeContent.transform, false);
                go.transform.parent = rechargeContent.transform;
                go.SetIapData(m_rechargeDataList[i], this);
                rechargeItemList.Add(go);
            }
            rechargeItem.gameObject.SetActive(false);
        }
        public void ReSetRechargeList()
        {
            for (int j = 0; j < rechargeItemList.Count; j++)
            {

                if (rechargeItemList[j].m_isBuy == true)
                {
                    rechargeItemList[j].transform.parent = this.uiShop.transform;
                    rechargeItemList[j].transform.parent = rechargeContent.transform;

                }
            }
        }
        //读取金币信息
        public void ReLoadGoldList()
        {
            goldContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (goldItem.GetComponent<RectTransform>().sizeDelta.x + this.m_goldSpace) * m_goldDataList.Count);

            for (int i = 0; i < m_goldDataList.Count; i++)
            {
                UIGiftItem go = Instantiate<UIGiftItem>(m_goldItems, goldContent.transform, false);
                go.transform.parent = goldContent.transform;
                go.SetIapData(m_goldDataList[i], this);
                goldItemList.Add(go);

                // Clones are switched on here, so they show even if m_goldItems is inactive; the
                // other two loops keep whatever active state the clone copied.
                go.gameObject.SetActive(true);
            }
            goldItem.gameObject.SetActive(false);
        }
        public void ReSetGoldList()
        {
            for (int j = 0; j < goldItemList.Count; j++)
            {

                if (goldItemList[j].m_isBuy == true)
                {
                    goldItemList[j].transform.parent = this.uiShop.transform;
                    goldItemList[j].transform.parent = goldContent.transform;

                }
            }
        }

        public void SetCallPage(GameObject go)
        {
            m_callpage = go;
        }

        /// <summary>
        /// SendMessage calls Refresh by name on the calling page's scripts before the panel is
        /// removed from the game UI.
        /// </summary>
        public void CloseUI()
        {
            if (m_callpage != null)
            {
                m_callpage.SendMessage("Refresh");
            }
            AutoGameControl.GetIns().uigame.RemoveUI(this.gameObject);

        }
        //点击礼包按钮
        public void OnGiftBtnClick()
        {
            // The selected tab gets the bright sprite and a white label, the other two get the
            // dark sprite and a (0.4, 1, 0.9) tint, and only the matching page stays active.
            giftBtn.GetComponent<Image>().sprite = brightSprite;
            goldBtn.GetComponent<Image>().sprite = darkSprite;
            rechargeBtn.GetComponent<Image>().sprite = darkSprite;

            giftText.color = new Color(1f, 1f, 1f, 1f);
            rechargeText.color = new Color(0.4f, 1f, 0.9f, 1f);
            goldText.color = new Color(0.4f, 1f, 0.9f, 1f);


            giftPage.gameObject.SetActive(true);
            goldPage.gameObject.SetActive(false);
            rechargePage.gameObject.SetActive(false);
        }

        public void OnGoldBtnClick()
        {
            giftBtn.GetComponent<Image>().sprite = darkSprite;
            goldBtn.GetComponent<Image>().sprite = brightSprite;
            rechargeBtn.GetComponent<Image>().sprite = darkSprite;

            giftText.color = new Color(0.4f, 1f, 0.9f, 1f);
            rechargeText.color = new Color(0.4f, 1f, 0.9f, 1f);
            goldText.color = new Color(1f, 1f, 1f, 1f);

            giftPage.gameObject.SetActive(false);
            goldPage.gameObject.SetActive(true);
            rechargePage.gameObject.SetActive(false);
        }
        //点击代币按钮
        public void OnRechargeBtnClick()
        {
            giftBtn.GetComponent<Image>().sprite = darkSprite;
            goldBtn.GetComponent<Image>().sprite = darkSprite;
            rechargeBtn.GetComponent<Image>().sprite = brightSprite;
            giftText.color = new Color(0.4f, 1f, 0.9f, 1f);
            rechargeText.color = new Color(1f, 1f, 1f, 1f);
            goldText.color = new Color(0.4f, 1f, 0.9f, 1f);

            giftPage.gameObject.SetActive(false);
            goldPage.gameObject.SetActive(false);
            rechargePage.gameObject.SetActive(true);
        }
        public void RefreshGold()
        {
            // Adding an empty string turns each currency amount into text; the main game UI's gold
            // display is refreshed as well.
            goldtext.text = "" + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gold);
            gemtext.text = "" + GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
            AutoGameControl.GetIns().uigame.RefreshGold();
        }
        /// <summary>
        /// 添加分页=0:礼包，1：代币，2：金币
        /// </summary>
        /// <param name="index"></param>
        public void SetPage(int index)
        {
            // 0 opens packages, 1 gems and 2 gold. Any other value, such as -1, opens packages if
            // GiftCanBuy finds a buyable one and the gem page otherwise.
            switch (index)
            {
                case 0:
                    OnGiftBtnClick();
                    break;
                case 1:
                    OnRechargeBtnClick();
                    break;
                case 2:
                    OnGoldBtnClick();
                    break;
                default:
                    //优先弹出礼包页面
                    if (GiftCanBuy())
                    {
                        OnGiftBtnClick();
                    }
                    else
                    {
                        OnRechargeBtnClick();
                    }
                    break;
            }
        }

        public bool GiftCanBuy()
        {
            // Returns at the first entry whose CanBuy is true; an empty package list gives false.
            for (int i = 0; i < m_giftDataList.Count; i++)
            {
                if(m_giftDataList[i].CanBuy)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
