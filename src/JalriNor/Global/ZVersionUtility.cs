namespace JalriNor.Global
{
	using UnityEngine;

	/// <summary>
	/// Versions of the running application.
	/// </summary>
	public static class ZVersionUtility
	{
		/// <summary>
		/// The version shown in the stores (the application's version string).
		/// </summary>
		public static string versionMarketing
		{
			get { return Application.version; }
		}
	}
}
