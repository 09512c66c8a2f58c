/*
 * Holds a store catalog result and per-product data, and splits the catalog into owned and
 * not-owned lists by each product's receipt flag.
 */
using System;
using System.Linq;

namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPProductListResult
	{
		public IAPProductListResult() {
			AllProducts = new System.Collections.Generic.List<IAPProduct>();
			FreeProducts = new System.Collections.Generic.List<IAPProduct>();
		}

		public string Error { get; set; }
		public System.Collections.Generic.List<IAPProduct> AllProducts { get; set; }
		public System.Collections.Generic.List<IAPProduct> FreeProducts { get; set; }

		/// <summary>
		/// Returns the products in AllProducts that have a receipt, followed by every entry of
		/// FreeProducts. A product in both lists appears twice, because nothing removes duplicates.
		/// </summary>
		public System.Collections.Generic.List<IAPProduct> OwnedProducts() {
			var ownedList = AllProducts.Where(product => product.HasReceipt).ToList();
			var listOut = new System.Collections.Generic.List<IAPProduct>(ownedList);
			var concat = Enumerable.Concat (listOut, FreeProducts);

			return concat.ToList();
		}

		/// <summary>
		/// Only AllProducts is checked, so a free product listed there without a receipt counts as
		/// not owned.
		/// </summary>
		public System.Collections.Generic.List<IAPProduct> NotOwnedProducts() {

			return AllProducts.Where(product => product.HasReceipt == false).ToList ();
		}
	}
}
namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPProduct : System.IEquatable<IAPProduct>
	{
        public IAPProduct()
        {
            
        }

		public IAPProductType ProductType { get; set; }
		public string Sku { get; set; }
	    public string CurrencyCode { get; set; }
        public string LocalizedName { get; set; }
        public string LocalizedDescription { get; set; }
        public decimal LocalizedPrice { get; set; }
        public string LocalizedPriceString { get; set; }

		public bool HasReceipt { get; set; }
		public bool Free { get; set; }

		/// <summary>
		/// Two products are equal when their Sku strings match by ordinal comparison. A null
		/// argument is never equal.
		/// </summary>
		public bool Equals (IAPProduct other)
		{
			if (other == null) {
				return false;
			}

			return other.Sku == Sku;
		}
	}
}
