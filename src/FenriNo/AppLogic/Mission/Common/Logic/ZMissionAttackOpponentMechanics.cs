/*
 * Counts successful finished games toward a mission goal. The constructor reads the goal from the
 * "count" parameter and keeps the saved progress passed in as current. DoAttach and DoDetach add
 * and remove this object as a handler on the gameplay dispatcher. While it is attached, each
 * successful ZGpEventGameFinished in a dungeon simulation, hero simulation or PVE mode adds one to
 * current.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionAttackOpponentMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventGameFinished>, ZIMessageHandler<ZGpEventGameFinished>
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
		public ZMissionAttackOpponentMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			// A missing "count" key leaves the goal at 0. Convert.ToInt32 accepts a boxed number
			// or a numeric string, so both 5 and "5" give a goal of 5.
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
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
		public void Handle(ZGpEventGameFinished message)
		{
			// Games in any other mode type are ignored, whether they succeeded or not.
			if (message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.DUNGEON_SIM ||
				message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.HERO_SIM ||
				message.gameplayModeSettings.type == FenriNo.Settings.Gameplay.ZGameplayModeType.PVE)
			{
				if (message.isSuccessful)
					++current;
			}
		}
		#endregion
	}
}
