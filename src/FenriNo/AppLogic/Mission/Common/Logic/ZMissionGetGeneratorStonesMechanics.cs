/*
 * Backs the "get_generator_stones" mission type in the factory. The constructor sets the target
 * and the restored progress. While the mechanics is attached to the app-logic dispatcher, each
 * orbs-generator event adds one to current.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	/// <summary>
	/// Adds one for each orbs-generator event received; the target is the "count" parameter, 0 when
	/// absent.
	/// </summary>
	public class ZMissionGetGeneratorStonesMechanics : ZMissionBaseMechanics,
		ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>, ZIMessageHandler<ZProfileEventOrbsGeneratorDevasted>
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
		public ZMissionGetGeneratorStonesMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			// A boxed number or numeric string such as "3" sets a target of 3; a non-numeric
			// string makes Convert.ToInt32 throw FormatException.
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			// The saved progress passes through unchanged in both branches, e.g. 2 stays 2.
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
			// A null dispatcher skips registration, so no event can ever raise progress.
			if (_appLogicEventDispatcher != null)
				_appLogicEventDispatcher.RegisterHandler(this);
		}

		protected override void DoDetach()
		{
			if (_appLogicEventDispatcher != null)
				_appLogicEventDispatcher.UnRegisterHandler(this);
		}
		#endregion


		#region ZIEventHandler
		/// <summary>
		/// Each event counts as one regardless of what the event carries.
		/// </summary>
		public void Handle(ZProfileEventOrbsGeneratorDevasted message)
		{
			// This handler makes no comparison with target and does not read the event.
			++current;
		}
		#endregion
	}
}
