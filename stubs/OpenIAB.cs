// Stand-in for the OpenIAB billing plug-in (OnePF, OpenIABEventManager). It answers unpaid: a
// purchase fails and nothing is owned, unless a test's own call sets OpenIAB.testPays.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public class Options
    {
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku;
        public override string ToString() { return "Purchase " + Sku; }
    }

    public class Inventory
    {
        readonly HashSet<string> owned;
        internal Inventory(IEnumerable<string> skus) { owned = new HashSet<string>(skus); }
        public bool HasPurchase(string sku) { return owned.Contains(sku); }
        public override string ToString() { return "Inventory [" + string.Join(", ", owned) + "]"; }
    }

    public static class OpenIAB
    {
        /// <summary>Only a test sets this: then purchases are paid and the skus owned.</summary>
        public static bool testPays;
        static readonly HashSet<string> owned = new HashSet<string>();

        public static void init(Options options) { OpenIABEventManager.billingSupportedEvent?.Invoke(); }
        public static void queryInventory() { queryInventory(null); }
        public static void queryInventory(string[] skus) { OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(owned)); }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (!testPays)
            {
                OpenIABEventManager.purchaseFailedEvent?.Invoke(1, "unpaid: " + sku + " was not bought");
                return;
            }
            owned.Add(sku);
            OpenIABEventManager.purchaseSucceededEvent?.Invoke(new Purchase { Sku = sku });
        }

        internal static void Reset()
        {
            testPays = false;
            owned.Clear();
        }
    }
}

public static class OpenIABEventManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
    public static Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static Action<OnePF.Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;

    internal static void Reset()
    {
        billingSupportedEvent = null;
        billingNotSupportedEvent = queryInventoryFailedEvent = consumePurchaseFailedEvent = null;
        queryInventorySucceededEvent = null;
        purchaseSucceededEvent = consumePurchaseSucceededEvent = null;
        purchaseFailedEvent = null;
    }
}
