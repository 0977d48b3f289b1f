namespace FenriNo.AppLogic.Config
{
	/// <summary>
	/// Names of the configs the game reads through ZConfigManager.
	/// </summary>
	public static class ZConfigName
	{
		public const string general = "general";
		public const string network = "network";
		public const string appStore = "app_store";
	}
}
