// Stand-in for the OpenIAB billing plug-in (namespace OnePF): the store starts at once and every purchase is
// answered unpaid (purchaseFailedEvent), since no payment can be taken here. Only a test's own call to
// OpenIAB.SetTestPurchaseResult(true) makes purchases succeed. Events are raised synchronously and each answer
// is written to the log.
using System;
using System.Collections.Generic;

namespace OnePF
{
    /// <summary>Settings passed to OpenIAB.init.</summary>
    public class Options
    {
        /// <summary>Store name to public key.</summary>
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    /// <summary>A finished purchase.</summary>
    public class Purchase
    {
        public string Sku { get; set; }
        public string OrderId { get; set; }
        public string DeveloperPayload { get; set; }

        public override string ToString()
        {
            return "Purchase(sku=" + Sku + ", orderId=" + OrderId + ", payload=" + DeveloperPayload + ")";
        }
    }

    /// <summary>The plug-in's events, raised synchronously by OpenIAB's calls.</summary>
    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            billingSupportedEvent?.Invoke();
        }

        internal static void RaiseBillingNotSupported(string error)
        {
            billingNotSupportedEvent?.Invoke(error);
        }

        internal static void RaisePurchaseSucceeded(Purchase p)
        {
            purchaseSucceededEvent?.Invoke(p);
        }

        internal static void RaisePurchaseFailed(int code, string error)
        {
            purchaseFailedEvent?.Invoke(code, error);
        }
    }

    /// <summary>The billing calls.</summary>
    public static class OpenIAB
    {
        /// <summary>Error code of an unpaid answer (the user-cancelled code of Google billing).</summary>
        public const int UnpaidErrorCode = 1;
        /// <summary>Error code when purchaseProduct is called before init.</summary>
        public const int NotInitializedErrorCode = 6;

        private static bool s_inited;
        private static bool s_testPaid;
        private static int s_orderCount;

        /// <summary>Starts the store: raises billingSupportedEvent.</summary>
        public static void init(Options options)
        {
            if (options == null)
            {
                UnityEngine.Debug.Log("OpenIAB: init without options, billing not supported");
                OpenIABEventManager.RaiseBillingNotSupported("no options");
                return;
            }
            s_inited = true;
            UnityEngine.Debug.Log("OpenIAB: billing started (stand-in store, purchases are answered unpaid)");
            OpenIABEventManager.RaiseBillingSupported();
        }

        /// <summary>
        /// Asks the store for a product. Answers unpaid (purchaseFailedEvent) unless a test has called
        /// SetTestPurchaseResult(true), in which case purchaseSucceededEvent gets a Purchase for that sku.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!s_inited)
            {
                UnityEngine.Debug.Log("OpenIAB: purchase " + sku + " failed: billing not started");
                OpenIABEventManager.RaisePurchaseFailed(NotInitializedErrorCode, "billing not started");
                return;
            }
            if (!s_testPaid)
            {
                UnityEngine.Debug.Log("OpenIAB: purchase " + sku + " unpaid");
                OpenIABEventManager.RaisePurchaseFailed(UnpaidErrorCode, "unpaid");
                return;
            }
            s_orderCount++;
            Purchase p = new Purchase
            {
                Sku = sku,
                OrderId = "test-order-" + s_orderCount,
                DeveloperPayload = developerPayload ?? string.Empty
            };
            UnityEngine.Debug.Log("OpenIAB: purchase " + sku + " paid (test), order " + p.OrderId);
            OpenIABEventManager.RaisePurchaseSucceeded(p);
        }

        /// <summary>
        /// FOR TESTS ONLY: tests call this to make later purchases succeed (true) or answer unpaid again (false).
        /// The game and the player never call it.
        /// </summary>
        public static void SetTestPurchaseResult(bool paid)
        {
            s_testPaid = paid;
        }
    }
}
