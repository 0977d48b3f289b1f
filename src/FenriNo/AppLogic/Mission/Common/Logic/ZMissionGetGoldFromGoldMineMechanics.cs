/*
 * Adds the amount of gold mined to mission progress. The constructor takes the goal from the
 * "count" parameter, using 0 if it is absent, and keeps the saved current value. While attached to
 * the app logic dispatcher, each ZProfileEventGoldGeneratorDevasted adds its minedValue to
 * current. The target is therefore a gold total rather than a number of events.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionGetGoldFromGoldMineMechanics : ZMissionBaseMechanics, 
		ZIEventHandler<ZProfileEventGoldGeneratorDevasted>, ZIMessageHandler<ZProfileEventGoldGeneratorDevasted>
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
		public ZMissionGetGoldFromGoldMineMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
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
		public void Handle(ZProfileEventGoldGeneratorDevasted message)
		{
			// There is no filter or cap: two events of 30 and 50 move current from 0 to 80,
			// whatever the goal is.
			current += message.minedValue;
		}
		#endregion
	}
}
