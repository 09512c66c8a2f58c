
/*
 * Purchase and restore results whose Error text joins an optional message with the name of the
 * error code.
 */
namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPPurchaseResult
	{
		public IAPPurchaseErrorCode ErrorCode { get; set;}
		private string _error { get; set;}
		public string Error { 
			// With the message "no network" and a code named X, this gives "no network X". With no
			// message, it gives just "X".
			get { return string.IsNullOrEmpty(_error)? ErrorCode.ToString() : _error + " " + ErrorCode.ToString(); } 
			set {_error = value;}
		}
		public IAPProduct Product { get; set; }
	}
	
	
	public class IAPRestorePurchaseResult
	{
		private string _error;
		public string Error { 
			get { 
				string error = string.IsNullOrEmpty(_error)? string.Empty : _error;
				// Unlike the purchase result, an empty message still leaves a leading space,
				// giving " X".
				return error + " " + ErrorCode.ToString(); } 
			set {_error = value;}
		}
		public IAPPurchaseErrorCode ErrorCode { get; set;}
		
	}
}
