namespace FenriNo.AppLogic.Defence.Client
{
	/// <summary>
	/// Rarities of the defence maps by the numbers the settings and the profile's unsealed maps
	/// statistic give them (the names of IntExt.GetRarityName).
	/// </summary>
	public enum RarityLevel
	{
		Tutorial = 0,
		Common = 1,
		Gold = 2
	}
}
