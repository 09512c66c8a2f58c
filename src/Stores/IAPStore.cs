using System.Linq;
using Assets._DDNetSharedScripts.IAP;
using Billing;
using Promises;

namespace Stores
{
    /// <summary>
    /// The game's store: the products it offers (the scene lists their ids) and which of them the
    /// player owns, as the platform's billing service tells. Owned means the billing service holds
    /// the player's purchase; nothing here marks a product owned by itself.
    /// </summary>
    public class IAPStore : zfMonoBehaviourSingleton<IAPStore>
    {
        /// <summary>The ids of the products the game offers.</summary>
        public string[] ProductIds = new string[0];

        /// <summary>
        /// The products on offer as this device knows them without asking the store: ids only, those
        /// the device holds a purchase of with a receipt.
        /// </summary>
        public Promise<IAPProductListResult> MyOfflineIAPS()
        {
            var owned = BillingService.CachedPurchases();
            var result = new IAPProductListResult();
            foreach (var id in ProductIds)
            {
                result.AllProducts.Add(new IAPProduct { Sku = id, HasReceipt = owned.Contains(id) });
            }
            var def = new Deferred<IAPProductListResult>();
            def.Resolve(result);
            return def.Promise();
        }

        /// <summary>
        /// The products on offer with the store's names and prices; rejected (with Error set) when
        /// the store sells none of them.
        /// </summary>
        public Promise<IAPProductListResult> GetOnlineIAPS()
        {
            var def = new Deferred<IAPProductListResult>();
            BillingService.QueryProducts(ProductIds, products =>
            {
                var result = new IAPProductListResult();
                result.AllProducts.AddRange(products.Select(ToProduct));
                if (result.AllProducts.Count == 0)
                {
                    result.Error = "The store offers none of the products";
                    def.Reject(result);
                    return;
                }
                def.Resolve(result);
            });
            return def.Promise();
        }

        /// <summary>
        /// Buys the product through the store: resolved when it is paid (the product then has a
        /// receipt), rejected with the reason otherwise.
        /// </summary>
        public Promise<IAPPurchaseResult> Purchase(IAPProduct product)
        {
            var def = new Deferred<IAPPurchaseResult>();
            BillingService.Purchase(product.Sku, state =>
            {
                var result = new IAPPurchaseResult { Product = product };
                switch (state)
                {
                    case BillingPurchaseState.Purchased:
                        product.HasReceipt = true;
                        result.ErrorCode = IAPPurchaseErrorCode.None;
                        def.Resolve(result);
                        return;
                    case BillingPurchaseState.UserCancelled:
                        result.ErrorCode = IAPPurchaseErrorCode.UserCancelled;
                        break;
                    default:
                        result.ErrorCode = IAPPurchaseErrorCode.ProductUnavailable;
                        break;
                }
                def.Reject(result);
            });
            return def.Promise();
        }

        /// <summary>
        /// Asks the store for the player's earlier purchases of the products on offer: resolved when
        /// it finds some (they count as owned from then on), rejected with NothingToRestore otherwise.
        /// </summary>
        public Promise<IAPRestorePurchaseResult> RestorePurchases()
        {
            var def = new Deferred<IAPRestorePurchaseResult>();
            BillingService.RestorePurchases(found =>
            {
                var result = new IAPRestorePurchaseResult();
                if (found.Any(id => ProductIds.Contains(id)))
                {
                    result.ErrorCode = IAPPurchaseErrorCode.None;
                    def.Resolve(result);
                }
                else
                {
                    result.ErrorCode = IAPPurchaseErrorCode.NothingToRestore;
                    def.Reject(result);
                }
            });
            return def.Promise();
        }

        private static IAPProduct ToProduct(BillingProduct product)
        {
            return new IAPProduct
            {
                Sku = product.Id,
                ProductType = (IAPProductType)System.Enum.Parse(typeof(IAPProductType), product.Kind.ToString()),
                LocalizedName = product.Title,
                LocalizedDescription = product.Description,
                LocalizedPrice = product.Price,
                LocalizedPriceString = product.PriceString,
                CurrencyCode = product.CurrencyCode,
                HasReceipt = product.Owned
            };
        }
    }
}
