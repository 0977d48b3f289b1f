/*
 * Backs the "get_stars" mission type in the factory. The constructor reads the target and restores
 * saved progress. This mechanics registers with the gameplay dispatcher, not the app-logic one,
 * and counts one for each successful game in four modes: dungeon-sim, hero-sim, PvE and PvP base
 * attack.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	/// <summary>
	/// Like the attack-opponent mission, but a successful PvP base attack also counts.
	/// </summary>
	public class ZMissionGetStarsMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventGameFinished>, ZIMessageHandler<ZGpEventGameFinished>
	{
		private int _count;

		#region properties
		public override int target
		{
			get
			{
				return _count;
			}
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionGetStarsMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			// With no "count" entry the target is 0; a numeric string such as "4" gives a target
			// of 4.
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			// Either branch keeps the progress passed in, e.g. a restored 3 stays 3.
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
			// The game-finished events come from the gameplay side, so a null gameplay dispatcher
			// leaves this mission never counting.
			if (_gameplayEventDispatcher != null)
				_gameplayEventDispatcher.RegisterHandler(this);
		}

		protected override void DoDetach()
		{
			if (_gameplayEventDispatcher != null)
				_gameplayEventDispatcher.UnRegisterHandler(this);
		}
		#endregion


		#region ZIEventHandler
		/// <summary>
		/// Only successful games in the four listed modes add one; failures and other modes are
		/// ignored.
		/// </summary>
		public void Handle(ZGpEventGameFinished message)
		{
			// Each mode is a separate comparison on gameplayModeSettings.type, so counting a
			// further mode means adding one more comparison here.
			if (message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.DUNGEON_SIM ||
				message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.HERO_SIM ||
				message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.PVE ||
				message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.PVP_BASE_ATTACK)
			{
				// Success is checked only after the mode matches, e.g. a failed PVP_BASE_ATTACK
				// game adds nothing and a won one adds exactly one.
				if (message.isSuccessful)
					++current;
			}
		}
		#endregion
	}
}
