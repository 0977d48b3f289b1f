using System;

using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;


namespace FenriNo.Settings.Gameplay
{
	/// <summary>
	/// Ключи в конфигурации
	/// </summary>
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		#region Class helpers
		/// <summary>
		/// Filled by String.Format with the room id, so id 7 gives "room_7".
		/// </summary>
		internal const string roomPattern = "room_{0}";
		internal const string dungeonPattern = "dungeon_{0}";
		#endregion


		/// <summary>
		/// Получение ключа комнаты согласно полученным аргументам
		/// </summary>
		/// <param name="args"> Входные аргументы метода. Корректность переданных аргументов проверяется в теле метода </param>
		[ZAttSettingsKeyMethod (typeof (ZRoomSettings))]
		public static String GetRoomKey (Object[] args)
		{
			// Only the first argument is used; a null or empty array means no id. A null first
			// element throws on ToString.
			var id = (args is not null && (args.Length > 0)) ? args[0].ToString () : String.Empty;

			// With no id the method returns a regular expression matching every room key instead
			// of a single key.
			if (String.IsNullOrEmpty (id))
				return @"^room_[0-9]+$";

			var key = String.Format (roomPattern, id);

			return key;
		}

		/// <summary> Get key for dungeon settings </summary>
		/// <param name="args"> first value if set will be used as dungeon key (<see cref="ZDungeonSettings.id"/>) </param>
		/// <returns> key to get settings from config </returns>
		[ZAttSettingsKeyMethod (typeof (ZDungeonSettings))]
		public static String GetDungeonKey (Object[] args)
		{
			// Only the first argument is read, as its ToString text; a null or empty array leaves
			// the id empty.
			var id = (args is not null && (args.Length > 0)) ? args[0].ToString () : String.Empty;

			// An empty id yields a pattern that matches any dungeon key, such as "dungeon_12".
			if (String.IsNullOrEmpty (id))
				return @"^dungeon_[0-9]+$";

			var key = String.Format (dungeonPattern, id);

			return key;
		}

		/// <summary>
		/// Получение ключа для звездного рейтинга.
		/// </summary>
		/// <param name="args"> Входные аргументы метода. Корректность переданных аргументов проверяется в теле метода </param>
		/// <returns> Ключ, по которому в хранилище можно получить звездный рейтинг для запрошенного режима игры </returns>
		[ZAttSettingsKeyMethod (typeof (ZStarsSettings))]
		public static String GetStarsSettingsKey (Object[] args = null)
		{
			// The first argument is the mode name as text; with no arguments the mode falls back
			// to Raide.
			var gameplayModeName = (args is not null && (args.Length > 0)) ? args[0].ToString () : String.Empty;

			var result = "stars";
			// Enum.Parse ignores case here, and a name that is not a ZGameplayModeType member
			// throws instead of falling back.
			var gameplayMode = String.IsNullOrEmpty (gameplayModeName) ? ZGameplayModeType.Raide : (ZGameplayModeType) Enum.Parse (typeof (ZGameplayModeType), gameplayModeName, true);

			// Only Explore has its own key; every other mode, including unlisted ones, shares
			// "stars".
			switch (gameplayMode)
            {
				case ZGameplayModeType.Explore:
					result = "pve_stars";
					break;

				case ZGameplayModeType.Raide:
				case ZGameplayModeType.Revenge:
				case ZGameplayModeType.Retrive:
				case ZGameplayModeType.Escape:
				case ZGameplayModeType.Test:
				default:
					result = "stars";
					break;
            }

			return result;
		}

		/// <summary>
		/// Для ключа <see cref="ZGradeRoomObjectTableSettings"/>
		/// </summary>
		[ZAttSettingsKeyMethod (typeof (ZGradeRoomObjectTableSettings))]
		public static String GetRoomObjectGradesSettingsKey (Object[] args = null)
		{
			// Fixed key; the arguments are ignored.
			return "room_object_grades";
		}

		/// <summary>
		/// Ключ к <see cref="ZSmartOrbStealingSettings"/>
		/// </summary>
		[ZAttSettingsKeyMethod (typeof (ZSmartOrbStealingSettings))]
		public static String GetSmartOrbStealingSettingsKey (Object[] args = null)
		{
			// Fixed key; the arguments are ignored.
			return "smart_orb_stealing";
		}
	}
}
