namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// Defence map rarities as the settings number them.
	/// </summary>
	public static class ZUiDefenceRarity
	{
		public const int Light = 0;
	}
}
