/*
 * String keys of upgradable objects. Four field names differ from their values: goldGenerator is
 * gold_mine, orbsGenerator is orb_generator, baseOrbProbability is steal_chance and orbBooster is
 * steal_bonus.
 */
namespace FenriNo.AppLogic.Upgrade.Common.Settings
{
	public static class ZUpgradableObjectKey
	{
		public const string slime = "slime";
		public const string ork = "ork";
		public const string vader = "vader";
		public const string poisonSlime = "poison_slime";
		public const string octopus = "octopus";
		public const string heroHealth = "hero_health";
		public const string goldGenerator = "gold_mine";
		public const string orbsGenerator = "orb_generator";
		public const string baseOrbProbability = "steal_chance";
		public const string orbBooster = "steal_bonus";
	}
}
