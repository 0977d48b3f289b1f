namespace JalriNor.Purchase
{
	/// <summary>
	/// The answers a store purchase can give.
	/// </summary>
	public static class ZPurchaseAnsCode
	{
		public const string Success = "ok";
		public const string Cancelled = "cancelled";
		public const string Failed = "failed";
	}
}
