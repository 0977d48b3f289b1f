namespace JalriNor.Network.Client
{
	/// <summary>
	/// Names of the protocols the client can speak, as given by ZAttProtocolMessage on the message
	/// classes. ZNetworkManager.protocols picks from these; Connection and General are always on.
	/// </summary>
	public static class ZNetworkProtocols
	{
		public const string connection = "Connection";
		public const string general = "General";
		public const string profile = "Profile.V1";
		public const string leaderboard = "Leaderboard.V1";
		public const string versionControl = "VersionControl.V1";
		public const string settings = "Settings.V1";
		public const string time = "Time.V1";
		public const string purchaseVerification = "PurchaseVerification.V1";
		public const string sessionRecovery = "SessionRecovery.V1";
	}
}
