/*
 * String ids naming where a reward came from. Field names mostly match their values in snake case,
 * for example defenceMapBucket holds defence_map_bucket.
 */
namespace FenriNo.AppLogic.Reward.Common.Settings
{
	public static class ZRewardSource
	{
		public const string dhud = "dhud";
		public const string levelUp = "level_up";
		public const string league = "league";
		public const string chest = "chest";
		public const string offer = "offer";
		public const string mission = "mission";
		public const string shop = "shop";
		public const string gameResult = "game_result";
		public const string defenceMapBucket = "defence_map_bucket";
	}
}
