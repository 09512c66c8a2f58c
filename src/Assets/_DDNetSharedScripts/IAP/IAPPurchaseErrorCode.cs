namespace Assets._DDNetSharedScripts.IAP
{
	/// <summary>
	/// How a purchase or a restore failed; None when it did not.
	/// </summary>
	public enum IAPPurchaseErrorCode
	{
		None,
		/// <summary>The player closed the store's payment dialog without paying.</summary>
		UserCancelled,
		/// <summary>The store does not sell the product.</summary>
		ProductUnavailable,
		/// <summary>A restore found no earlier purchase.</summary>
		NothingToRestore
	}
}
