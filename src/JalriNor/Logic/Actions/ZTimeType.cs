namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Which clock an action counts by: the game's, which time scale slows and pauses, or the real
	/// one.
	/// </summary>
	public enum ZTimeType
	{
		Game,
		Real
	}
}
