using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    /// <summary>
    /// A daily discount offer in the equipment shop. A gem offer is paid here: the price is taken,
    /// the purchase counted and the offer's loot granted scaled by its discount
    /// (IapData.ShopDscountReward). A money offer goes through IapManager, which pays the offer's
    /// loot, scaled the same way, on success and reports back through OnIapSuccessCall / OnIapFaildCall.
    /// </summary>
    public class UIButtonGold : MonoBehaviour
    {
        public Text nametext;
        public Text pricetext;
        public Text discounttext;
        public Image icon;
        public Button buybtn;

        private IapData m_data;
        private UIEquipShop m_shop;

        public void SetIapData(IapData data, UIEquipShop shop)
        {
            m_data = data;
            m_shop = shop;
            if (m_data == null)
            {
                gameObject.SetActive(false);
                return;
            }
            nametext.text = TextConfig.GetIns().GetText(m_data.nameid);
            pricetext.text = m_data.pricestr;
            // A multiplier of 1.5 reads "+50%".
            discounttext.text = "+" + Mathf.RoundToInt((m_data.discountadd - 1f) * 100f) + "%";
            icon.sprite = Resources.Load<Sprite>("ShopPicture/" + m_data.iconname);
            buybtn.interactable = m_data.CanBuy;
        }

        public void OnBuyBtnClick()
        {
            if (m_data == null || !m_data.CanBuy)
            {
                return;
            }
            if (m_data.buytype == BuyType.Gem)
            {
                if (m_data.price <= GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem))
                {
                    GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -m_data.price);
                    GameManager.GetGameManager().SetShopIsBuy(m_data.pid, m_data.BuyCount + 1);
                    m_data.ShopDscountReward();
                    TrackingManager.GetIns().UseGem(m_data.price, "discount_" + m_data.pid);
                    Refresh();
                }
                else
                {
                    AutoGameControl.GetIns().uigame.ShowGemShop(3);
                }
            }
            else if (m_data.buytype == BuyType.Iap)
            {
                IapManager.GetIns().Buy(m_data, gameObject, true);
            }
        }

        public void OnIapSuccessCall(IapData data)
        {
            Refresh();
        }

        public void OnIapFaildCall(IapData data)
        {
        }

        void Refresh()
        {
            AutoGameControl.GetIns().uigame.RefreshGold();
            if (m_shop != null)
            {
                m_shop.ResetCurrency();
            }
            SetIapData(m_data, m_shop);
        }
    }
}
