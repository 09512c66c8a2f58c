// Stand-in for the platform's billing service (the app store's in-app purchase API that the game's
// IAPStore wraps). It sells the products of its store listing (Store/listing.txt next to the
// program) and keeps which of them this user has paid for. Nobody pays here: no product is owned,
// every purchase ends with the user cancelling the payment, a restore finds no purchase. Only a
// test's own call (MarkOwnedForTest) marks a product owned; no start, setting or file does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Billing
{
    public enum BillingProductKind
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>How a purchase ended.</summary>
    public enum BillingPurchaseState
    {
        Purchased,
        /// <summary>The user closed the payment dialog without paying.</summary>
        UserCancelled,
        /// <summary>The store does not sell the product.</summary>
        ProductUnavailable
    }

    /// <summary>A product as the store lists it, and whether this user owns it.</summary>
    public class BillingProduct
    {
        public string Id;
        public BillingProductKind Kind;
        public string Title;
        public string Description;
        public decimal Price;
        public string CurrencyCode;
        /// <summary>The price as the store shows it in the user's locale.</summary>
        public string PriceString;
        public bool Owned;
    }

    /// <summary>The store's in-app purchase calls; answers come through the callbacks.</summary>
    public static class BillingService
    {
        private static readonly object sync = new object();
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static Dictionary<string, BillingProduct> listing;

        /// <summary>
        /// The products the store sells among the asked ids, with their names and prices (the
        /// online query); ids the store does not list are left out.
        /// </summary>
        public static void QueryProducts(IEnumerable<string> productIds, Action<List<BillingProduct>> done)
        {
            var found = new List<BillingProduct>();
            lock (sync)
            {
                foreach (var id in productIds)
                {
                    BillingProduct listed;
                    if (id != null && Listing().TryGetValue(id, out listed))
                    {
                        found.Add(new BillingProduct
                        {
                            Id = listed.Id,
                            Kind = listed.Kind,
                            Title = listed.Title,
                            Description = listed.Description,
                            Price = listed.Price,
                            CurrencyCode = listed.CurrencyCode,
                            PriceString = listed.Price.ToString("0.00", CultureInfo.CurrentCulture) + " " + listed.CurrencyCode,
                            Owned = owned.Contains(listed.Id)
                        });
                    }
                }
            }
            done(found);
        }

        /// <summary>The ids of the products this user owns as the device has them cached (no store call).</summary>
        public static List<string> CachedPurchases()
        {
            lock (sync)
            {
                return owned.ToList();
            }
        }

        /// <summary>
        /// Opens the payment dialog for the product. Nobody pays here: a listed product ends with
        /// the user cancelling, one the store does not list as unavailable.
        /// </summary>
        public static void Purchase(string productId, Action<BillingPurchaseState> done)
        {
            bool listed;
            lock (sync)
            {
                listed = productId != null && Listing().ContainsKey(productId);
            }
            done(listed ? BillingPurchaseState.UserCancelled : BillingPurchaseState.ProductUnavailable);
        }

        /// <summary>Asks the store for this user's earlier purchases: the ids it finds.</summary>
        public static void RestorePurchases(Action<List<string>> done)
        {
            done(CachedPurchases());
        }

        /// <summary>
        /// TEST ONLY: lets the user own the product as if it had been bought, until the returned
        /// handle is disposed. Nothing but a test calls this.
        /// </summary>
        public static IDisposable MarkOwnedForTest(string productId)
        {
            lock (sync)
            {
                owned.Add(productId);
            }
            return new Ownership(productId);
        }

        private sealed class Ownership : IDisposable
        {
            private readonly string productId;

            public Ownership(string productId)
            {
                this.productId = productId;
            }

            public void Dispose()
            {
                lock (sync)
                {
                    owned.Remove(productId);
                }
            }
        }

        /// <summary>
        /// Reads the listing once: "id|kind|price|currency|title|description" lines; blank lines
        /// and lines starting with '#' are skipped.
        /// </summary>
        private static Dictionary<string, BillingProduct> Listing()
        {
            if (listing != null)
            {
                return listing;
            }
            listing = new Dictionary<string, BillingProduct>();
            var file = Path.Combine(AppContext.BaseDirectory, "Store", "listing.txt");
            if (!File.Exists(file))
            {
                UnityEngine.Debug.LogWarning("Billing: no store listing at " + file);
                return listing;
            }
            foreach (var line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0 || line[0] == '#')
                {
                    continue;
                }
                var parts = line.Split('|');
                BillingProductKind kind;
                decimal price;
                if (parts.Length != 6 || !Enum.TryParse(parts[1], out kind)
                    || !decimal.TryParse(parts[2], NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                {
                    UnityEngine.Debug.LogWarning("Billing: unreadable listing line: " + line);
                    continue;
                }
                listing[parts[0]] = new BillingProduct
                {
                    Id = parts[0],
                    Kind = kind,
                    Price = price,
                    CurrencyCode = parts[3],
                    Title = parts[4],
                    Description = parts[5]
                };
            }
            return listing;
        }
    }
}
