namespace JalriNor.Global
{
	/// <summary>
	/// Groups of screens whose history the UI manager keeps apart (the "group" of a screen in the
	/// view list).
	/// </summary>
	public static class ZUiGroupKey
	{
		public const string defaultGroup = "default";
	}
}
