/*
 * Resolves the storage key of a settings type: For<T> and For(Type) look the type up in a table
 * built once by the static constructor and call its delegate with the caller's arguments. Fixed
 * keys ignore the arguments, while the dungeon, room and stars entries read the first argument's
 * ToString and pass it to GetDungeonKey, GetRoomKey or GetStarsSettingsName. Attribute-marked
 * methods enter the table as delegates that invoke them by reflection through CallMethod. The
 * table is only written in the static constructor, so later lookups only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenriNo.AppLogic.Bot.Opponent.Common.Settings;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Tutorial.Common.Settings;
using FenriNo.Common.Settings.Profile;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Shop;
using FenriNo.AppLogic.League.Common.Settings;

namespace FenriNo.Settings.Store
{
    /// <summary>
    /// Maps each settings type to its storage key. Explicit entries come first; static methods
    /// marked with the key attribute are added after and override any entry for the same type.
    /// </summary>
    public static class ZSettingsKey
    {
        /// <summary>
        /// GetRoomKey inserts the id here, so id "12" gives "room_12"; being internal, the pattern
        /// is visible to the rest of the assembly.
        /// </summary>
        internal const string roomPattern = "room_{0}";
        internal const string dungeonPattern = "dungeon_{0}";

        /// <summary>
        /// Settings type to a delegate that turns the caller's args into a key. The lookup is by
        /// exact Type, so a subclass of a registered type is not found and For throws for it.
        /// </summary>
        private static readonly Dictionary<Type, Func<object[], string>> _settingsTypes;

        /// <summary>
        /// Runs once, before the first use of the class, so the table is complete when For first
        /// reads it. A marked method whose target type is already in the table replaces that entry
        /// through the indexer instead of throwing as Add would.
        /// </summary>
        static ZSettingsKey()
        {
            // Entries that need an argument index a[0] directly: with no args the empty params
            // array throws IndexOutOfRangeException, and a null array or null first element throws
            // NullReferenceException. Any object works as the first argument since only its
            // ToString is used, so For<ZRoomSettings>(12) gives "room_12".
            _settingsTypes = new Dictionary<Type, Func<object[], string>>()
            {
                { typeof( ZDungeonSettings ), (a) => { return GetDungeonKey(a[0].ToString()); } },
                { typeof( ZRoomSettings ), (a) => { return GetRoomKey(a[0].ToString()); } },
                { typeof( ZProgressSettings ), (a) => { return "level_progress"; } },
                { typeof( ZHeroSettings ), (a) => { return "hero"; } },
                { typeof( ZStarsSettings ), (a) => { return GetStarsSettingsName(a[0].ToString()); } },
                { typeof( ZGradeRoomObjectTableSettings ), (a) => { return "room_objects_grades"; } },
                { typeof( ZLeaguesHolderSettings ), (a) => { return "leagues"; } },
                { typeof( ZLeaguesBotHolderSettings ), (a) => { return "leagues_bot"; } },
                { typeof(ZShopSettings), (a) => { return "shop"; } },
            };

            // Only public methods are found by this lookup. A marked private key method would
            // never be registered.
            MethodInfo[] methods = typeof( ZSettingsKey ).GetMethods(); 
            // GetMethods also returns the public methods inherited from object; they carry no key
            // attribute and are passed over. Reflection promises no order, so if two marked
            // methods name the same type, which one stays in the table is not fixed.
            foreach ( var info in methods )
            {
                // Passing false leaves out inherited attributes, but attributes of types derived
                // from ZAttSettingsKey still match.
                var customAttributes = info.GetCustomAttributes( typeof( ZAttSettingsKey ), false ).ToArray();
                if ( customAttributes.Length > 0 )
                {
                    // Only the first matching attribute is read, so a method marked twice
                    // registers just one target type.
                    var customAttribute = customAttributes[0] as ZAttSettingsKey;
                    if ( customAttribute != null )
                    {
                        var method = info;
                        // The method is copied into a local variable so each delegate keeps its
                        // own method.
                        _settingsTypes[customAttribute.targetType] = (args) => { return CallMethod( method, args ); };
                    }
                }
            }
        }

        /// <summary>
        /// Each marked method gets the args array from For and returns a fixed key without reading
        /// it. A new one must be public for the constructor's lookup to find it and static because
        /// CallMethod invokes it with no target.
        /// </summary>
        [ZAttSettingsKey( typeof( ZBotOpponentLevelsTableSettings ) )]
        public static string GetKeyForBotOpponentLevels( object[] args )
        {
            return "bot_opponent_levels";
        }

        [ZAttSettingsKey( typeof( ZBotOpponentRoomsTableSettings ) )]
        public static string GetKeyForBotOpponentRooms( object[] args )
        {
            return "bot_opponent_rooms";
        }

        [ZAttSettingsKey( typeof( ZBotOpponentSkillSettings ) )]
        public static string GetKeyForBotOpponentSkill( object[] args )
        {
            return "bot_opponent_skill";
        }

        [ZAttSettingsKey( typeof( ZBotOpponentGeneralSettings ) )]
        public static string GetKeyForBotOpponentGeneral( object[] args )
        {
            return "bot_opponent_general";
        }

        [ZAttSettingsKey( typeof( ZChestGeneralSettings ) )]
        public static string GetKeyForChestGeneral( object[] args )
        {
            return "chest_general";
        }

        [ZAttSettingsKey( typeof( ZChestUnlockingHolderSettings ) )]
        public static string GetKeyForChestUnlocking( object[] args )
        {
            return "chest_unlocking";
        }

        [ZAttSettingsKey( typeof( ZChestsTableSettings ) )]
        public static string GetKeyForChestsTable( object[] args )
        {
            return "chests";
        }

        [ZAttSettingsKey( typeof( ZChestRewardsTableSettings ) )]
        public static string GetKeyForChestReward( object[] args )
        {
            return "chest_rewards";
        }

        [ZAttSettingsKey( typeof( ZConsumablesGeneralSettings ) )]
        public static string GetKeyForConsumablesGeneral( object[] args )
        {
            return "consumables";
        }

        [ZAttSettingsKey( typeof( ZDefenceGeneralSettings ) )]
        public static string GetKeyForDefenceGeneral( object[] args )
        {
            return "defence_general";
        }

        [ZAttSettingsKey( typeof( ZDefenceMapUnsealTableSettings ) )]
        public static string GetKeyForDefenceMapUnseal( object[] args )
        {
            return "defence_map_unseal";
        }

        [ZAttSettingsKey( typeof ( ZDefenceMapRarityTableSettings ) )]
        public static string GetKeyForDefenceMapRarities( object[] args )
        {
            return "defence_map_rarities";
        }

        [ZAttSettingsKey( typeof ( ZOrbsGeneratorTableSettings ) )]
        public static string GetKeyForOrbsGenerator( object[] args )
        {
            return "orbs_generator";
        }

        [ZAttSettingsKey( typeof ( ZGoldGeneratorTableSettings ) )]
        public static string GetKeyForGoldGenerator( object[] args )
        {
            return "gold_generator";
        }

        [ZAttSettingsKey(typeof(ZBaseOrbProbabilitySettings))]
        public static string GetKeyForOrbProbability(object[] args)
        {
            return "base_orb_probability";
        }

        [ZAttSettingsKey( typeof ( ZOrbBoosterSettings ) )]
        public static string GetKeyForOrbBooster( object[] args )
        {
            return "orb_booster";
        }

        [ZAttSettingsKey( typeof(ZMissionsTableSettings ) )]
        public static string GetKeyForMissions( object[] args )
        {
            return "missions";
        }

        [ZAttSettingsKey(typeof(ZMissionGoalsTableSettings))]
        public static string GetKeyForMissionGoals(object[] args)
        {
            return "mission_goals";
        }

        [ZAttSettingsKey( typeof(ZMissionMechanicsHelpTableSettings ) )]
        public static string GetKeyForMissionHelp( object[] args )
        {
            return "mission_help";
        }

        [ZAttSettingsKey( typeof ( ZOfferSettingsHolder ) )]
        public static string GetKeyForOfferDescription( object[] args )
        {
            return "offers_description";
        }

        [ZAttSettingsKey( typeof ( ZNodeSettingsHolder ) )]
        public static string GetKeyForOfferNodesDescription( object[] args )
        {
            return "nodes_description";
        }

        [ZAttSettingsKey( typeof ( ZNodesMapSettings ) )]
        public static string GetKeyForOfferNodesMap( object[] args )
        {
            return "nodes_map";
        }

        [ZAttSettingsKey( typeof ( ZPveLevelSettingsHolder ) )]
        public static string GetKeyForPveLevelsDescription( object[] args )
        {
            return "pve_levels";
        }

        [ZAttSettingsKey( typeof ( ZPveLocationSettingsHolder ) )]
        public static string GetKeyForPveLocationsDescription( object[] args )
        {
            return "pve_locations";
        }

        [ZAttSettingsKey( typeof(ZPvpRoomsTableSettings ) )]
        public static string GetKeyForPvpRoomsTable( object[] args )
        {
            return "pvp_rooms_table";
        }

        [ZAttSettingsKey( typeof( ZPvpFindRoomsSettings ) )]
        public static string GetKeyForPvpFindRooms( object[] args )
        {
            return "pvp_find_rooms";
        }

        [ZAttSettingsKey( typeof(ZPvpDifficultyTablesSettings ) )]
        public static string GetKeyForPvpDifficulties( object[] args )
        {
            return "pvp_difficulties";
        }

        [ZAttSettingsKey( typeof(ZPvpMonsterGradeTablesSettings ) )]
        public static string GetKeyForPvpMonsterGradeTable( object[] args )
        {
            return "pvp_monster_grades";
        }

        [ZAttSettingsKey( typeof(ZPvpGoldTablesSettings ) )]
        public static string GetKeyForPvpGoldTable( object[] args )
        {
            return "pvp_gold_tables";
        }

        [ZAttSettingsKey( typeof(ZPvpOrbTablesSettings ) )]
        public static string GetKeyForPvpOrbTable( object[] args )
        {
            return "pvp_orb_tables";
        }

        [ZAttSettingsKey( typeof ( ZRitualTableSettings ) )]
        public static string GetKeyForRitualTableSettings( object[] args )
        {
            return "ritual";
        }

        [ZAttSettingsKey( typeof ( ZOrbSlotsUnlockSettings ) )]
        public static string GetKeyForRitualSlotsUnlockSettings( object[] args )
        {
            return "orb_slots_unlocking";
        }

        [ZAttSettingsKey( typeof(ZTutorialSettings ) )]
        public static string GetKeyForTutorial( object[] args )
        {
            return "tutorial";
        }

        /// <summary>
        /// Nothing checks that keys differ between types; two types given the same string resolve
        /// to the same key.
        /// </summary>
        [ZAttSettingsKey( typeof(ZUpgradeTableSettings ) )]
        public static string GetKeyForUpgradeTableSettings( object[] args )
        {
            return "upgrades";
        }

        /// <summary>
        /// Parsing ignores case, and unknown names throw. Every mode except Explore shares the
        /// "stars" key.
        /// </summary>
        public static string GetStarsSettingsName( string gameplayModeTypeStr )
        {
            string key = string.Empty;
            // Case is ignored, so "explore" and "EXPLORE" both give Explore. Enum.Parse also
            // accepts a numeric string and returns that number cast to the enum even when no
            // member has it; a null string throws ArgumentNullException and an empty one
            // ArgumentException.
            ZGameplayModeType gameplayModeType = ( ZGameplayModeType )Enum.Parse( typeof( ZGameplayModeType ), gameplayModeTypeStr, true );
            switch ( gameplayModeType )
            {
                // For<ZStarsSettings>("explore") reaches this branch and returns "pve_stars".
                case ZGameplayModeType.Explore:
                    {
                        key = "pve_stars";
                        break;
                    }
                // Any other parsed value, including a number that matches no member, lands here
                // and returns "stars".
                default:
                    {
                        key = "stars";
                        break;
                    }
            }
            return key;
        }

        public static string GetRoomKey( string id )
        {
            // Whitespace is not rejected: an id of " " passes and gives "room_ ".
            if ( string.IsNullOrEmpty( id ) )
            {
                // Empty ids are rejected too, not only null ones.
                throw new ArgumentNullException( "id" );
            }

            // The id goes into roomPattern unchanged: "A" gives "room_A".
            return string.Format( roomPattern, id );
        }

        /// <summary>
        /// Same rule as GetRoomKey with dungeonPattern: "3" gives "dungeon_3", and null or empty
        /// throws ArgumentNullException naming id.
        /// </summary>
        public static string GetDungeonKey( string id )
        {
            if ( string.IsNullOrEmpty( id ) )
            {
                throw new ArgumentNullException( "id" );
            }

            return string.Format( dungeonPattern, id );
        }

        /// <summary>
        /// For&lt;ZHeroSettings&gt;() sends an empty args array and returns "hero".
        /// </summary>
        public static string For<T>( params object[] args )
        {
            return For( typeof( T ), args );
        }

        /// <summary>
        /// An unregistered type throws here rather than returning null or an empty key.
        /// </summary>
        public static string For( Type type, params object[] args )
        {
            // A null type throws ArgumentNullException from ContainsKey. Args are not checked
            // here; each delegate checks or indexes them itself.
            if ( _settingsTypes.ContainsKey( type ) )
            {
                // For(typeof(ZDungeonSettings), 5): the delegate takes a[0] = 5, ToString gives
                // "5", and GetDungeonKey returns "dungeon_5".
                return _settingsTypes[type]( args );
            }

            // type.Name has no namespace, so two settings types of the same name in different
            // namespaces read alike in this message.
            string erroMessage = string.Format( "No possible key for type: {0}", type.Name );
            throw new InvalidOperationException( erroMessage );
        }

        /// <summary>
        /// Exceptions thrown inside the marked method come out of Invoke wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static string CallMethod( MethodInfo method, object[] args )
        {
            // The whole args array is passed as the single parameter of the marked method, which
            // must take one object array and return a string.
            object result = method.Invoke( null, new object[]{ args } );
            // A null return passes the cast and For returns null; a non-string return throws
            // InvalidCastException.
            return ( string )result;
        }
    }
}
