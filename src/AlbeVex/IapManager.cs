/*
 * Sells offers through the OpenIAB billing plug-in with a single lazily created, scene-persistent
 * instance. Awake hooks the plug-in's purchase events and initialises it. Buy remembers one
 * pending offer, its caller and discount flag, then asks the store for the product. The event
 * handlers settle that pending offer: success pays its loot, failure only logs. Either way, the
 * caller is then messaged.
 */
using OnePF;
using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// The store: started once through the billing plug-in; Buy asks it for an offer, pays the offer's loot on success
    /// (a daily discount offer's loot scaled by its discount, as its gem path pays) and tells the buyer through
    /// OnIapSuccessCall or OnIapFaildCall.
    /// </summary>
    public class IapManager : MonoBehaviour
    {
        private static IapManager g_iap;

        private IapData m_buying;
        private GameObject m_caller;
        private bool m_discount;

        public static IapManager GetIns()
        {
            if (g_iap == null)
            {
                // AddComponent runs Awake at once, so the events are hooked and the plug-in
                // initialised before the first Buy.
                g_iap = new GameObject("IapManager").AddComponent<IapManager>();
            }
            return g_iap;
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
            OpenIAB.init(new Options());
        }

        public void Buy(IapData data, GameObject caller, bool discount = false)
        {
            // Only one purchase is tracked; a second Buy before the answer replaces the offer,
            // caller and flag.
            m_buying = data;
            m_caller = caller;
            m_discount = discount;
            OpenIAB.purchaseProduct(data.pid);
        }

        private void OnPurchaseSucceeded(Purchase purchase)
        {
            IapData data = m_buying;
            if (data == null || purchase.Sku != data.pid)
            {
                return;
            }
            // Cleared before paying, so a repeated success event for the same offer pays once.
            m_buying = null;
            if (m_discount)
            {
                // Counts this buy as BuyCount + 1 before paying the discounted loot.
                GameManager.GetGameManager().SetShopIsBuy(data.pid, data.BuyCount + 1);
                data.ShopDscountReward();
            }
            else
            {
                data.IapReward();
            }
            if (m_caller != null)
            {
                m_caller.SendMessage("OnIapSuccessCall", data, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void OnPurchaseFailed(int code, string error)
        {
            IapData data = m_buying;
            if (data == null)
            {
                return;
            }
            m_buying = null;
            Debug.Log("iap faild " + data.pid + ": " + error);
            if (m_caller != null)
            {
                m_caller.SendMessage("OnIapFaildCall", data, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
