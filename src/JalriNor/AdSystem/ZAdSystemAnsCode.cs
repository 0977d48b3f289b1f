namespace JalriNor.AdSystem
{
	/// <summary>
	/// How showing an ad ended: watched (Ok), closed early (Close), broken off (Fail), no ads on
	/// this platform (NotSupportedPlatform), or no video loaded to show (ErrorNoCache).
	/// </summary>
	public enum ZAdSystemAnsCode
	{
		Ok,
		Close,
		Fail,
		NotSupportedPlatform,
		ErrorNoCache
	}
}
