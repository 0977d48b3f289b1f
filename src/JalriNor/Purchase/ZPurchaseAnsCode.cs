namespace JalriNor.Purchase
{
	/// <summary>
	/// The codes a store purchase answers with (ZPurchaseAns.code): paid, cancelled by the player,
	/// or failed (not paid for any other reason).
	/// </summary>
	public static class ZPurchaseAnsCode
	{
		public const string Success = "ok";
		public const string Cancelled = "cancelled";
		public const string Failed = "failed";
	}
}
