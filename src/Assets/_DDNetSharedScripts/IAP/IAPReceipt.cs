/*
 * Plain property holders for receipt data: a store-neutral receipt with store, transaction ID and
 * payload, plus Google (JSON and signature) and Amazon (receipt ID, user ID, sandbox flag) shapes.
 */
using Newtonsoft.Json;

namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPReceipt
	{
		public string Store { get; set; }
		public string TransactionID { get; set; }
		public string Payload { get; set; }
	}
	
	public class IAPGoogleReceipt
	{
		public string json { get; set; }
		public string signature { get; set; }
	}
	
	public class IAPAmazonReceipt
	{
		public string receiptId { get; set; }
		public string userId { get; set; }
		public bool isSandbox { get; set; }
	}
}
