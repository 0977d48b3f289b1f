/*
 * Counts rituals whose orb value reaches a configured threshold. The constructor reads the
 * threshold from "stone_power", using 0 if it is absent, and keeps the saved current. The target
 * is fixed at 1, so one qualifying ZProfileEventRitualCompleted received through the app logic
 * dispatcher meets the goal.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.AppLogic.Ritual.Common.Profile;


namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionMeltStonePowerMechanics : ZMissionBaseMechanics,
		ZIEventHandler<ZProfileEventRitualCompleted>, ZIMessageHandler<ZProfileEventRitualCompleted>
	{
		private int _stonePower;

		#region properties
		public override int target
		{
			get
			{
				return 1;
			}
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionMeltStonePowerMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_stonePower = parameters.ContainsKey("stone_power") ? Convert.ToInt32(parameters["stone_power"]) : 0;
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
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
		public void Handle(ZProfileEventRitualCompleted message)
		{
			// The threshold is inclusive: with stone_power 100, an orb value of 100 counts and 99
			// does not. With no threshold, any ritual with a non-negative orbValue counts.
			if (message.orbValue >= _stonePower)
				++current;
		}
		#endregion
	}
}
