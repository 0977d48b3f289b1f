namespace FenriNo.AppLogic.Dungeon.Client.Analytics
{
	/// <summary>
	/// Marks the analytics tracker of the dungeon's generators (the tracker taking it as T). The events it sends,
	/// by the names the services receive:
	/// gold_mine_full, stone_stove_stone_ready, stone_stove_stone_taken
	/// </summary>
	public class ZAnalyticsEventDungeon
	{
	}
}
