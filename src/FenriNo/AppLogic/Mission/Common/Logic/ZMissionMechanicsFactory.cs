/*
 * Maps a mission mechanics id string to a constructor call that builds the matching
 * ZMissionBaseMechanics subclass. Create looks the id up in a static table, which is filled when
 * the class is first used. The chosen lambda forwards the profile getter, the two event
 * dispatchers, the parameter dictionary and the current value to that subclass unchanged. Apart
 * from that table no state is kept between calls, and each successful call builds a fresh
 * mechanics object. An id absent from the table ends in an exception rather than a null result.
 */
using System;
using System.Collections.Generic;

using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Events;

using FenriNo.AppLogic.Chest.Common.Logic;

using FenriNo.AppLogic.Mission.Common.Logic;

using FenriNo.Gameplay.Common;
using FenriNo.AppLogic.Consumables.Common;
using FenriNo.AppLogic.Reward.Common;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Defence.Common;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.League.Common;
using FenriNo.AppLogic.Ritual.Common;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Pve.Common;
using FenriNo.AppLogic.Progress.Common;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	/// <summary>
	/// Static, so no instance is ever created; the lookup table lives for the whole application
	/// domain and is shared by every caller of Create.
	/// </summary>
	public static class ZMissionMechanicsFactory
	{
		#region Public methods

		/// <summary>
		/// The id picks the table entry, and the other five arguments go straight through, in the
		/// same order, to whichever constructor that entry calls. The factory never inspects
		/// parameters or current, so any check on them is left to the constructed mechanics.
		/// </summary>
		public static ZMissionBaseMechanics Create(string mechanicsId,
		                                           Func<ZProfileData> getProfileFunc,
		                                           ZIMessageDispatcher<ZIEventHandler<ZIEvent>,
		                                                               ZIEvent> appLogicEventDispatcher,
		                                           ZIMessageDispatcher<ZIEventHandler<ZIEvent>,
		                                                               ZIEvent> gameplayEventDispatcher,
		                                           Dictionary<string, object> parameters,
		                                           int current)
		{
			// Stays null only if the lookup fails, but that branch throws, so this method never
			// returns null.
			ZMissionBaseMechanics mechanics = null;

			// Declared with the same delegate shape as the table values so that TryGetValue can
			// write into it; the null start value is always overwritten by the out parameter.
			Func<Func<ZProfileData>,
			     ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
			     ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
			     Dictionary<string, object>,
			     int,
			     ZMissionBaseMechanics> createMethod = null;

			// The lookup uses the dictionary's default string comparer, which is ordinal and
			// case-sensitive. For example, 'get_stars' finds an entry, while 'Get_Stars' or '
			// get_stars' with a leading space does not and falls to the else branch. A null
			// mechanicsId makes TryGetValue itself throw ArgumentNullException before either
			// branch runs.
			if (_createMethods.TryGetValue(mechanicsId, out createMethod))
			{
				// Invoking the stored lambda runs a constructor, so any exception that constructor
				// raises passes out of Create unchanged.
				mechanics = createMethod(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current);
			}
			else
			{
				// An unknown id throws with mechanicsId named as the parameter and the id placed
				// at the end of the message; for example 'kill_monsters' gives a message ending in
				// that text. Callers that want a soft failure must check the id themselves before
				// calling.
				throw new ArgumentNullException("mechanicsId", string.Format("Cannot create mechanics, because factory doesn't have any methods to create mechanics with id {0}", mechanicsId));
			}

			// Reached only after a successful lookup, so the value is the object built by the
			// matched lambda.
			return mechanics;
		}

		#endregion

		#region Private vars

		/// <summary>
		/// Id-to-constructor table holding twenty entries, each a lambda with Create's signature
		/// minus the id. The static field initializer builds it once, before Create first reads it,
		/// and nothing in this class adds or removes entries. Supporting a new mission type
		/// therefore means adding a pair here whose key matches the id string callers pass. Keys
		/// must be unique: a duplicate key in this collection initializer makes Dictionary.Add
		/// throw during type initialization, which would leave the whole factory unusable.
		/// </summary>
		private static Dictionary<string, Func<Func<ZProfileData>,
		                                       ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
		                                       ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
		                                       Dictionary<string, object>,
		                                       int,
		                                       ZMissionBaseMechanics>> _createMethods = new Dictionary<string,
		                                                                                  Func<Func<ZProfileData>,
		                                                                                       ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
		                                                                                       ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>,
		                                                                                       Dictionary<string, object>,
		                                                                                       int,
		                                                                                       ZMissionBaseMechanics>> {
			{ "get_stars",
				(getProfileFunc, 
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// Each entry returns a new instance per call; none of the lambdas caches or
					// reuses an object, so two missions with the same id never share a mechanics
					// object.
					return new ZMissionGetStarsMechanics(getProfileFunc,
					                                     appLogicEventDispatcher,
					                                     gameplayEventDispatcher,
					                                     parameters,
					                                     current);
				}
			},
			{ "unseal_defence_map",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
						// These lambda parameters share Create's names but are ordinary lambda
						// parameters; their values come only from the arguments Create forwards.
						return new ZMissionUnsealDefenceMapMechanics(getProfileFunc,
						                                             appLogicEventDispatcher,
						                                             gameplayEventDispatcher,
						                                             parameters,
						                                             current);
					}
			},
			{ "finish_ritual",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionFinishRitualMechanics(getProfileFunc,
					                                         appLogicEventDispatcher,
					                                         gameplayEventDispatcher,
					                                         parameters,
					                                         current);
				}
			},
			{ "open_chest",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionOpenChestMechanics(getProfileFunc,
					                                      appLogicEventDispatcher,
					                                      gameplayEventDispatcher,
					                                      parameters,
					                                      current);
				}
			},
			{ "steal_stones",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionStealStonesMechanics(getProfileFunc,
					                                        appLogicEventDispatcher,
					                                        gameplayEventDispatcher,
					                                        parameters,
					                                        current);
				}
			},
			{ "steal_gold",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionStealGoldMechanics(getProfileFunc,
					                                      appLogicEventDispatcher,
					                                      gameplayEventDispatcher,
					                                      parameters,
					                                      current);
				}
			},
			{ "reach_level",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// The key 'reach_level' maps to ZMissionReachUserLevelMechanics. Keys and
					// class names do not always match word for word, so find the key in this table
					// rather than deriving a class name from it.
					return new ZMissionReachUserLevelMechanics(getProfileFunc,
					                                           appLogicEventDispatcher,
					                                           gameplayEventDispatcher,
					                                           parameters,
					                                           current);
				}
			},
			{ "attack_opponent",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionAttackOpponentMechanics(getProfileFunc,
					                                           appLogicEventDispatcher,
					                                           gameplayEventDispatcher,
					                                           parameters,
					                                           current);
					                                        }
			},
			{ "revenge",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionRevengeMechanics(getProfileFunc,
					                                    appLogicEventDispatcher,
					                                    gameplayEventDispatcher,
					                                    parameters,
					                                    current);
				}
			},
			{ "retrive",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// The key is matched exactly as spelled, so callers must send 'retrive' in
					// this form for this entry to be found.
					return new ZMissionRetriveMechanics(getProfileFunc,
					                                    appLogicEventDispatcher,
					                                    gameplayEventDispatcher,
					                                    parameters,
					                                    current);
				}
			},
			{ "win_league",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionWinLeagueMechanics(getProfileFunc,
					                                      appLogicEventDispatcher,
					                                      gameplayEventDispatcher,
					                                      parameters,
					                                      current);
				}
			},
			{ "upgrade_object",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionUpgradeObjectMechanics(getProfileFunc,
					                                          appLogicEventDispatcher,
					                                          gameplayEventDispatcher,
					                                          parameters,
					                                          current);
				}
			},
			{ "get_gold_from_mine",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// Here too the key 'get_gold_from_mine' and the class name
					// ZMissionGetGoldFromGoldMineMechanics differ in wording.
					return new ZMissionGetGoldFromGoldMineMechanics(getProfileFunc,
					                                                appLogicEventDispatcher,
					                                                gameplayEventDispatcher,
					                                                parameters,
					                                                current);
				}
			},
			{ "get_generator_stones",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionGetGeneratorStonesMechanics(getProfileFunc,
					                                               appLogicEventDispatcher,
					                                               gameplayEventDispatcher,
					                                               parameters,
					                                               current);
				}
			},
			{ "melt_stone_power",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionMeltStonePowerMechanics(getProfileFunc,
					                                           appLogicEventDispatcher,
					                                           gameplayEventDispatcher,
					                                           parameters,
					                                           current);
				}
			},
			{ "complete_pve_level",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionCompletePveLevelMechanics(getProfileFunc,
					                                             appLogicEventDispatcher,
					                                             gameplayEventDispatcher,
					                                             parameters,
					                                             current);
				}
			},
			{ "reach_total_stone_power",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionReachTotalStonePowerMechanics(getProfileFunc,
					                                                 appLogicEventDispatcher,
					                                                 gameplayEventDispatcher,
					                                                 parameters,
					                                                 current);
				}
			},
			{ "kill_monster",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					return new ZMissionKillMonsterMechanics(getProfileFunc,
					                                        appLogicEventDispatcher,
					                                        gameplayEventDispatcher,
					                                        parameters,
					                                        current);
				}
			},
			{ "steal_stone_power",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// 'steal_stone_power' differs from 'steal_stones' only in its suffix, and each
					// maps to its own class, so the id must be given exactly.
					return new ZMissionStealStoneWithPowerMechanics(getProfileFunc,
					                                                appLogicEventDispatcher,
					                                                gameplayEventDispatcher,
					                                                parameters,
					                                                current);
				}
			},
			{ "complete_missions",
				(getProfileFunc,
				 appLogicEventDispatcher,
				 gameplayEventDispatcher,
				 parameters,
				 current) => {
					// This is the last entry; a new mission type goes after it, and a comma must
					// then follow this entry's closing brace.
					return new ZMissionCompleteMissionsMechanics(getProfileFunc,
					                                             appLogicEventDispatcher,
					                                             gameplayEventDispatcher,
					                                             parameters,
					                                             current);
				}
			}
		};
		#endregion
	}
}
