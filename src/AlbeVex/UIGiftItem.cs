/*
 * Displays one shop offer from an IapData and runs its purchase and reward reveal. SetIapData
 * fills the name, description, price, icon, corner label and buy button from the data, and it is
 * called again later to refresh them. A gem purchase deducts gems and grants the reward right
 * here. An in-app purchase goes to IapManager, and OnIapSuccessCall then starts the same reveal.
 * The reveal is a chain of coroutines that share m_list: CreateIap, then Wait, WaitEffectTime,
 * ShowReward and DelayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace AlbeVex
{
    public class UIGiftItem : MonoBehaviour
    {
        public Image backImage;
        public Text giftName;
        public Image giftImage;
        public Button buyBtn;
        public Text buyText;
        public Text describeInfoText;

        public Text price;

        public bool m_isBuy;

        public Image cornerImage;
        public Text cornerText;

        public int m_addgold;
        public int m_addgem;

        public UICollectionItem m_uicollectionItem;
        public GameObject content;
        public GameObject itempic;
        public AudioClip awakesound;
        public GameObject rewardshowpage;
        public GameObject tx_huoquEffect;
        public GameObject uishopbuyeffectshow;
        public GameObject page;

        private IapData m_iapdata;
        private UIShop m_shop;

        public float m_movespeed = 0.5f;
        public float m_nexTime = 0.4f;
        public float m_delayTime = 0.4f;
        public float m_effectTime = 0.3f;

        /// <summary>
        /// Reward items of the latest reveal; WaitEffectTime builds them hidden and DelayTime shows
        /// them one by one.
        /// </summary>
        private List<UICollectionItem> m_list = new List<UICollectionItem>();

        public void SetIapData(IapData iapdata, UIShop shop)
        {
            m_iapdata = iapdata;
            m_shop = shop;
            giftName.text = TextConfig.GetIns().GetText(m_iapdata.nameid);
            describeInfoText.text = TextConfig.GetIns().GetText(m_iapdata.desid);
            price.text = m_iapdata.pricestr;
            giftImage.sprite = Resources.Load<Sprite>("ShopPicture/" + m_iapdata.iconname);
            giftImage.SetNativeSize();
            // A corner id of 0 hides the corner badge; any other id takes its text from
            // TextConfig.
            if (m_iapdata.conerid == 0)
            {
                cornerImage.gameObject.SetActive(false);
            }
            else
            {
                cornerText.text = TextConfig.GetIns().GetText(m_iapdata.conerid);
            }
            // CanBuy sets whether the button is interactable and chooses which of two TextConfig
            // ids labels it.
            if (m_iapdata.CanBuy)
            {
                buyBtn.interactable = true;
                buyText.text = TextConfig.GetIns().GetText(405);
            }
            else
            {
                buyBtn.interactable = false;
                buyText.text = TextConfig.GetIns().GetText(797);
            }
        }

        public void OnIapSuccessCall(IapData iapdata)
        {
            CreateIap();
        }

        public void OnIapFaildCall(IapData iapdata)
        {
        }

        public void OnBuyBtnClick()
        {
            // For gem offers, a price equal to the balance is enough: a price of 100 with 100 gems
            // leaves 0. When gems are short, the shop switches to page 0 if GiftCanBuy is true,
            // and to page 1 if not.
            if (m_iapdata.buytype == BuyType.Gem)
            {
                if (m_iapdata.price <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem))
                {
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -m_iapdata.price);
                    m_iapdata.IapReward();
                    CreateIap();
                }
                else 
                {
                    if (m_shop.GiftCanBuy())
                    {
                        m_shop.SetPage(0);
                    }
                    else
                    {
                        m_shop.SetPage(1);
                    }
                }
            }
            else if (m_iapdata.buytype == BuyType.Iap)
            {
                // In-app offers pass this object to IapManager; this method grants no reward for
                // them.
                if (m_iapdata.CanBuy)
                {
                    IapManager.GetIns().Buy(m_iapdata, gameObject);
                }
            }
        }

        /// <summary>
        /// Builds and shows the reward items one every 0.5 s with a sound. It has neither the
        /// hidden-then-revealed step nor the m_list tracking that WaitEffectTime uses.
        /// </summary>
        IEnumerator PlayShow() 
        {
            yield return 0;
            rewardshowpage.gameObject.SetActive(true);
            SetIapData(m_iapdata, m_shop);
            m_shop.ResetShop();
            for (int i = 0; i < m_iapdata.lootlist.Count; i++)
            {
                if (m_iapdata.lootlist[i].loottype != LootRewardType.Null && m_iapdata.lootlist[i].id != 0)
                {
                    UICollectionItem go = Instantiate<UICollectionItem>(m_uicollectionItem, content.transform, false);
                    go.gameObject.SetActive(true);
                    go.transform.parent = content.transform;

                    go.SetItemData(m_iapdata.lootlist[i]);


                    GameSound.GetIns().PlaySound(awakesound);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }


        public void CreateIap()
        {
            // A reveal still running for an earlier purchase stops; this one rebuilds the items.
            StopAllCoroutines();
            // A clone of the offer icon is moved under page and tweened toward the reward panel;
            // Wait destroys it after 1 s.
            Image ig = Instantiate(giftImage, gameObject.transform, false);

            ig.transform.position = giftImage.transform.position;
            ig.transform.parent = page.transform;
            ig.transform.DOLocalMove(rewardshowpage.transform.position, m_movespeed);
            ig.gameObject.SetActive(false);

            StartCoroutine(Wait(ig));
        }

        IEnumerator Wait(Image ig)
        {
            rewardshowpage.gameObject.SetActive(true);
            // A zero-second wait still yields, so the rest of this runs on a later frame.
            yield return new WaitForSeconds(0.0f);
            Destroy(ig.gameObject, 1.0f);
            GameObject eff = Instantiate(uishopbuyeffectshow, page.transform);
            eff.transform.position = rewardshowpage.transform.position;
            Destroy(eff, 2.0f);
            StartCoroutine(WaitEffectTime());
        }

        IEnumerator WaitEffectTime()
        {
            yield return new WaitForSeconds(m_effectTime);
            // Refreshes this item, whose CanBuy may have changed after the purchase, and then the
            // rest of the shop, before the items are built.
            SetIapData(m_iapdata, m_shop);
            m_shop.ResetShop();

            for (int i = 0; i < m_list.Count; i++)
            {
                // The Unity null check skips items that are already destroyed, for example by
                // OnIapRewardBtnClick, which leaves them in the list.
                if (m_list[i])
                    Destroy(m_list[i].gameObject);
            }
            m_list.Clear();

            for (int i = 0; i < m_iapdata.lootlist.Count; i++)
            {
                if (m_iapdata.lootlist[i].loottype != LootRewardType.Null && m_iapdata.lootlist[i].id != 0)
                {
                    UICollectionItem go = Instantiate(m_uicollectionItem, content.transform, false);
                    go.gameObject.SetActive(true);
                    go.transform.parent = content.transform;

                    go.SetItemData(m_iapdata.lootlist[i]);

                    // Each item starts with its Image disabled and all its children inactive, so
                    // that DelayTime can reveal it.
                    go.GetComponent<Image>().enabled = false;
                    foreach (Transform trans in go.transform)
                    {
                        trans.gameObject.SetActive(false);
                    }

                    m_list.Add(go);
                }
            }

            StartCoroutine(ShowReward());
        }

        IEnumerator ShowReward()
        {
            yield return new WaitForSeconds(0.1f);
            // With the default values, the 0.3 s effect wait plus the 0.1 s here means item i
            // starts its reveal at 0.4 plus 0.4 times i seconds and appears 0.4 s after that. So
            // item 0 appears at about 0.8 s and item 1 at about 1.2 s.
            for (int i = 0; i < m_list.Count; i++)
            {
                GameObject eff = Instantiate(tx_huoquEffect, m_list[i].transform);
                eff.transform.position = m_list[i].transform.GetChild(0).position;
                Destroy(eff, 2.0f);

                StartCoroutine(DelayTime(i));
                yield return new WaitForSeconds(m_nexTime);
            }
        }

        IEnumerator DelayTime(int i)
        {
            // Reads m_list[i] after a delay; closing the panel or a new purchase stops it before
            // m_list is destroyed or cleared.
            yield return new WaitForSeconds(m_delayTime);
            m_list[i].GetComponent<Image>().enabled = true;
            foreach (Transform trans in m_list[i].transform)
            {
                // The sound plays once for each child, so an item with three children plays it
                // three times.
                GameSound.GetIns().PlaySound(awakesound);
                trans.gameObject.SetActive(true);
            }
        }

        public void OnIapRewardBtnClick()
        {
            // Reveals still pending would touch the items destroyed below.
            StopAllCoroutines();
            rewardshowpage.gameObject.SetActive(false);
            List<Transform> hidelist = new List<Transform>();
            foreach (Transform trans in content.transform)
            {
                hidelist.Add(trans);
            }
            // The loop starts at 1, so the first child of content is kept and every later child is
            // destroyed.
            for (int i = 1; i < hidelist.Count; i++)
            {
                Destroy(hidelist[i].gameObject);
            }
        }
    }
}
