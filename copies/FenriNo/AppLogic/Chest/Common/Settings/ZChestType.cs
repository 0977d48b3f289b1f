/*
 * String constants for chest type names: four tutorial chests and four others. Each value is
 * spelled exactly like its identifier.
 */
namespace FenriNo.AppLogic.Chest.Common.Settings
{
	public static class ZChestType
	{
		public const string tutorial1 = "tutorial1"; 
		public const string tutorial2 = "tutorial2"; 
		public const string tutorial3 = "tutorial3";
		public const string tutorial4 = "tutorial4";
		public const string wooden = "wooden"; 
		public const string gold = "gold";
		public const string mystic = "mystic"; 
		public const string legendary = "legendary"; 
	}
}
