/*
 * Defines two mission mechanics that mirror a profile value instead of counting events.
 * ZMissionCompletePveLevelMechanics seeds current from the highest unlocked PVE level minus one
 * and raises it on each ZProfileEventPveLevelUnlocked. ZMissionReachTotalStonePowerMechanics seeds
 * current from the sum of the ritual orbs and replaces it with each ZProfileEventOrbsSumChanged
 * value. Both take their goal from the "to" parameter and listen on the app logic dispatcher. Both
 * overwrite the current passed to the constructor with the value read from the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionCompletePveLevelMechanics : ZMissionBaseMechanics,
		ZIEventHandler<ZProfileEventPveLevelUnlocked>, ZIMessageHandler<ZProfileEventPveLevelUnlocked>
	{
		private int _to;
		#region properties
		public override int target
		{
			get { return _to; }
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionCompletePveLevelMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;

			ZProfileData profile = getProfileFunc();
			// Max needs at least one key in levelsProgress, because it throws on an empty
			// sequence. Progress is one below the highest key, so with keys 1, 2 and 3 current
			// starts at 2.
			int unlockedLevel = profile.pve.levelsProgress.Keys.Max();
			this.current = unlockedLevel - 1;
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
		public void Handle(ZProfileEventPveLevelUnlocked message)
		{
            // Progress never moves down. With current at 4, an unlock of level 3 is ignored and an
            // unlock of level 7 sets current to 6.
            if (current <= message.unlockdeLevel - 1)
            {
                current = message.unlockdeLevel - 1;
            }
        }
		#endregion
	}

	public class ZMissionReachTotalStonePowerMechanics : ZMissionBaseMechanics,
		ZIEventHandler<ZProfileEventOrbsSumChanged>, ZIMessageHandler<ZProfileEventOrbsSumChanged>
	{
		private int _to;
		#region properties
		public override int target
		{
			get { return _to; }
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionReachTotalStonePowerMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;

			ZProfileData profile = getProfileFunc();
			// The starting value comes from the profile, so progress made before the mission
			// existed already counts toward "to".
			this.current = profile.ritual.orbsContainer.Sum();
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
		public void Handle(ZProfileEventOrbsSumChanged message)
		{
			// The event carries the new total, so it replaces current and can lower it when the
			// sum drops.
			current = message.newValue;
        }
		#endregion
	}
}
