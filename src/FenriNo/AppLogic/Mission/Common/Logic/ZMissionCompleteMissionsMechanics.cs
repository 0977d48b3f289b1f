/*
 * Tracks how many missions from a configured list the player has completed. The constructor splits
 * the "missions" parameter on commas to get the required list, then seeds _completedMissions from
 * the profile's completed missions. That makes current start from profile state rather than from
 * the value passed in. While attached to the app logic dispatcher, each
 * ZProfileEventMissionCompleted for a listed mission adds it and sets current to the new count.
 * The target is the size of the required list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionCompleteMissionsMechanics : ZMissionBaseMechanics,
		ZIEventHandler<ZProfileEventMissionCompleted>, ZIMessageHandler<ZProfileEventMissionCompleted>
	{
		private List<string> _missionsToCompete;
		private List<string> _completedMissions;
		#region properties
		public override int target
		{
			get { return _missionsToCompete.Count; }
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionCompleteMissionsMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			// With no "missions" key or an empty value the list stays empty and target is 0. Split
			// does not trim, so "a, b" yields "a" and " b".
			string stopwords = parameters.ContainsKey("missions") ? parameters["missions"].ToString() : string.Empty;
			_missionsToCompete = new List<string>();
			_completedMissions = new List<string>();
			if (!string.IsNullOrEmpty(stopwords))
				_missionsToCompete.AddRange(stopwords.Split(','));

			ZProfileData profile = getProfileFunc();
			_completedMissions.AddRange(profile.missions.completedMissions.Where(x => _missionsToCompete.Contains(x)));

			this.current = _completedMissions.Count;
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
		public void Handle(ZProfileEventMissionCompleted message)
		{
			// The second check stops a repeated event for the same mission id from counting twice.
			if (_missionsToCompete.Contains(message.missionId) && !_completedMissions.Contains(message.missionId))
			{
				_completedMissions.Add(message.missionId);
				current = _completedMissions.Count;
            }
		}
		#endregion
	}
}
