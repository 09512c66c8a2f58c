namespace Assets._DDNetSharedScripts.IAP
{
	/// <summary>
	/// How a product is sold: used up once bought, owned for good, or paid by the period.
	/// </summary>
	public enum IAPProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
