// Stand-in for the billing store under StanCustomInAppManager: a billing service, not rebuilt.
// It answers unpaid: a purchase fails unless a test's own SetPaid call marked it paid. Nothing in
// a run marks anything paid.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class BillingStore
    {
        public static event Action<string> PurchaseSucceeded;
        public static event Action<string> PurchaseFailed;

        static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
            { "pack_1", "$0.99" },
            { "pack_2", "$4.99" },
            { "pack_7", "$2.99" },
            { "pack_8", "$9.99" }
        };

        // The one-off (non-consumable) products.
        static readonly List<string> nonConsumables = new List<string> { "pack_7", "pack_8" };

        static readonly List<string> paid = new List<string>();
        static readonly List<string> owned = new List<string>();

        public static void Purchase(string productId)
        {
            if (paid.Remove(productId))
            {
                if (nonConsumables.Contains(productId) && !owned.Contains(productId))
                {
                    owned.Add(productId);
                }
                PurchaseSucceeded?.Invoke(productId);
            }
            else
            {
                PurchaseFailed?.Invoke(productId);
            }
        }

        public static string Price(string productId)
        {
            string price;
            return prices.TryGetValue(productId, out price) ? price : string.Empty;
        }

        public static bool IsOwned(string productId)
        {
            return owned.Contains(productId);
        }

        public static void Restore()
        {
            foreach (string productId in owned.ToArray())
            {
                PurchaseSucceeded?.Invoke(productId);
            }
        }

        // A test's own call: the next Purchase of this product succeeds.
        public static void SetPaid(string productId)
        {
            if (!paid.Contains(productId))
            {
                paid.Add(productId);
            }
        }

        // A fresh store: nothing paid or owned, nobody listening.
        public static void Reset()
        {
            paid.Clear();
            owned.Clear();
            PurchaseSucceeded = null;
            PurchaseFailed = null;
        }
    }
}
