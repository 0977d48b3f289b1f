namespace FenriNo.AppLogic.Config
{
	/// <summary>
	/// Names of the server environments a build can be pointed at.
	/// </summary>
	public static class ZEnvironmentType
	{
		public const string local = "local";
		public const string development = "development";
		public const string production = "production";
	}
}
