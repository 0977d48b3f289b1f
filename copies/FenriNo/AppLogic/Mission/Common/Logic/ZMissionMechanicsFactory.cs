/*
 * Maps mission mechanic identifiers from configuration to constructors of concrete
 * ZMissionBaseMechanics subclasses. Callers pass an id together with the profile accessor, event
 * dispatcher, parameter dictionary and saved progress. Create looks up the id and invokes the
 * matching lambda, which passes all four arguments on unchanged. An unknown id throws an exception
 * instead of returning null, so every mission definition must use one of the keys in the table.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public static class ZMissionMechanicsFactory
	{
		/// <summary>
		/// Built once, when the class is first used. Keys are matched exactly by the default
		/// case-sensitive string comparer, so "Get_Stars" would not match "get_stars". Each value
		/// takes the same four arguments as Create and builds a new mechanics instance, so separate
		/// missions never share an object. Adding a mechanic means adding one entry here. A
		/// duplicate key in this initializer throws while the type initializes, and that shows up
		/// as a TypeInitializationException on first use.
		/// </summary>
		private static readonly Dictionary<string, Func<Func<ZProfileData>, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>, Dictionary<string, object>, int, ZMissionBaseMechanics>> _createMethods = new Dictionary<string, Func<Func<ZProfileData>, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>, Dictionary<string, object>, int, ZMissionBaseMechanics>>
		{
			{"get_stars", (getProfileFunc, eventDispatcher, parameters, current) => new ZMissionGetStarsMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"unseal_defence_map", (getProfileFunc, eventDispatcher, parameters, current) => new ZMissionUnsealDefenceMapMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"finish_ritual", (getProfileFunc, eventDispatcher, parameters, current) => new ZMissionFinishRitualMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"open_chest", (getProfileFunc, eventDispatcher, parameters, current) => new ZMissionOpenChestMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"steal_stones",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionStealStonesMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"steal_gold",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionStealGoldMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"reach_level",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionReachUserLevelMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"attack_opponent",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionAttackOpponentMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"flawless_attack",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionFlawlessAttackMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"revenge",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionRevengeMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"retrive",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionRetriveMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"win_league",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionWinLeagueMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"upgrade_object",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionUpgradeObjectMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"get_gold_from_mine",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionGetGoldFromGoldMineMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"get_generator_stones",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionGetGeneratorStonesMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"melt_stone_power",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionMeltStonePowerMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"reach_pve_level",(getProfileFunc, eventDispatcher, parameters, current) => new ZMissionReachPveLevelMechanics(getProfileFunc, eventDispatcher, parameters, current)},
			{"reach_total_stone_power", (getStateFunc, eventDispatcher, parameters, current) => new ZMissionReachTotalStonePowerMechanics(getStateFunc, eventDispatcher, parameters, current)},
			{"kill_monster", (getStateFunc, eventDispatcher, parameters, current) => new ZMissionKillMonsterMechanics(getStateFunc, eventDispatcher, parameters, current)},
			{"steal_stone_power", (getStateFunc, eventDispatcher, parameters, current) => new ZMissionStealStoneWithPowerMechanics(getStateFunc, eventDispatcher, parameters, current)},
			{"complete_missions", (getStateFunc, eventDispatcher, parameters, current) => new ZMissionCompleteMissionsMechanics(getStateFunc, eventDispatcher, parameters, current)}
		};

		/// <summary>
		/// Returns a newly built mechanics object that is not yet attached; it receives events only
		/// after Attach is called.
		/// </summary>
		public static ZMissionBaseMechanics Create(string mechanicsId, Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, Dictionary<string, object> parameters, int current)
		{
			// A null mechanicsId makes ContainsKey throw ArgumentNullException before this check
			// can report it.
			if (!_createMethods.ContainsKey(mechanicsId))
			{
				// The id goes in as the paramName argument, so the exception's parameter name
				// shows the unknown id itself.
				throw new ArgumentOutOfRangeException(mechanicsId, string.Format("Mission mechanics factory doesn't have any method to create mechanics with id {0}", mechanicsId));
			}

			// This is a second lookup after ContainsKey; the table is only read after
			// initialization, so the key is still present.
			return _createMethods[mechanicsId](getProfileFunc, eventDispatcher, parameters, current);
		}
	}
}
