namespace AlleTro
{
	/// <summary>
	/// What a purchase ended with, as Bridge hands it to OnGenericTransactionComplete.
	/// </summary>
	public class TransactionResult
	{
		public string Sku;
		public bool Success;
		public string Result;
		public string OriginalJson;
		public string Signature;

		public TransactionResult(string sku, bool success, string result, string originalJson, string signature)
		{
			Sku = sku;
			Success = success;
			Result = result;
			OriginalJson = originalJson;
			Signature = signature;
		}
	}
}
