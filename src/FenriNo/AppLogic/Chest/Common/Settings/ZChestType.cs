/*
 * String ids of chest types: four tutorial chests and four others. Because they are const, the
 * values are compiled into calling code, so changing one needs those callers rebuilt.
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
