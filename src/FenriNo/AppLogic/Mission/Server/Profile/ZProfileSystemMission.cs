/*
 * Runs a profile's missions and its mission goal on the server side, keeping the profile data in
 * step with them. Setup registers the reward-claim handler. Begin rebuilds the running missions
 * from the saved progress and the missions table, adds the missions that are next in line and
 * starts the goal chain; End stops both. The progress of each mission is copied into the profile
 * data and published as it changes. A valid claim enrolls the mission's rewards, completes the
 * mission and brings in the next missions. Goals run one at a time, and the completion of one
 * generates and begins the next.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Mission.Common.Logic;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Mission.Common.Settings.Ext;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.AppLogic.Reward.Common.Profile;

namespace FenriNo.AppLogic.Mission.Server.Profile
{
	public class ZProfileSystemMission : ZProfileSystemT<ZProfileData>, ZICommandHandler<ZProfileCmdMissionRewardClaim>
	{
		protected override void DoSetup()
		{
			SetupMission();
		}

		protected override void DoCleanup()
		{
			CleanupMission();
		}

		protected override void DoBegin()
		{
			BeginLogicMission();
			BeginLogicGoal();
		}

		protected override void DoEnd()
		{
			EndLogicMission();
			EndLogicGoal();
		}

		private void BeginLogicGoal()
		{
			// The goals table must be loaded before GenerateNextGoal, which reads it.
			_goalsTableSettings = ZSettingsManager.instance.GetSettings<ZMissionGoalsTableSettings>();
			
			GenerateNextGoal();
			BeginGoal();
		}

		private void EndLogicGoal()
		{
			EndGoal();
		}

		private void BeginGoal()
		{
			// Covers goals that are already complete as soon as they begin: each one is recorded
			// and the chain advances until a goal is still open or no goal is left.
			while (_goal != null)
			{
				// Stored before Begin so that the next call to GetNextGoal starts from this goal.
				_dataProvider.data.missions.goalId = _goal.settings.id;
				_goal.completed += OnCompleted;
				_goal.Begin();

				if (!_goal.isCompleted)
				{
					break;
				}

				EndGoal();
				GenerateNextGoal();
			}
			// Published once, with the id of the goal left running, or an empty string when there
			// is none.
			PublishEvents(new ZProfileEventMissionGoalChanged
			{
				goalId = _goal == null ? string.Empty : _goal.settings.id
			});
		}

		private void EndGoal()
		{
			if (_goal != null)
			{
				if (_goal.isCompleted)
				{
					// Only a completed goal is recorded; ending an open goal, as DoEnd does,
					// leaves it out of completedGoals.
					_dataProvider.data.missions.completedGoals.Add(_goal.settings.id);
				}
				_goal.completed -= OnCompleted;
				_goal.End();
			}
		}

		private void OnCompleted(ZMissionGoal missionGoal)
		{
			CheckCompletedMissionGoal(missionGoal);
		}

		private void GenerateNextGoal()
		{
			var goalSettings = _goalsTableSettings.GetNextGoal(_dataProvider.data.missions.goalId, _dataProvider.data.missions.completedGoals);
			// The lambda reads _dataProvider.data whenever it is called, so the goal sees the
			// current profile data rather than a snapshot.
			_goal = goalSettings != null ? new ZMissionGoal(goalSettings, ZEventBus.GetBus("appLogic"), ZEventBus.GetBus("gameplay"), () => _dataProvider.data) : null;
		}

		private void CheckCompletedMissionGoal(ZMissionGoal missionGoal)
		{
			// Ignores callbacks from a null goal or from a goal that is not complete.
			if (missionGoal != null && missionGoal.isCompleted)
			{
				EndGoal();
				GenerateNextGoal();
				BeginGoal();
			}
		}

		public void Handle(ZProfileCmdMissionRewardClaim message)
		{
			// Claims for unknown missions, or for missions below their target (for example current
			// 3, target 5), are ignored without any reply.
			if (_dataProvider.data.missions.activeMissions.ContainsKey(message.missionId))
			{
				var progress = _dataProvider.data.missions.activeMissions[message.missionId];
				if (progress.current >= progress.target)
				{
					var settings = _missionsTableSettings.items.Find(x => x.id == message.missionId);

					if (settings != null)
					{
						// The index among the active-mission keys is taken before CompleteMission
						// removes this entry.
						var missionIndex = _dataProvider.data.missions.activeMissions.Keys.ToList().FindIndex( x => x == message.missionId);
						PublishCommands(new ZProfileCmdRewardEnroll
						{
							rewards = settings.rewards.ToArray(),
							source = "mission",
							context = new Dictionary<string, string>()
							{
								{"mission_index", missionIndex.ToString()},
								{"mission_id", message.missionId}
							}
						});
						// The completion events are published after the reward command.
						PublishEvents(CompleteMission(settings.id));
					}
				}
			}
		}

		private void SetupMission()
		{
			// With no dispatcher, no handler is registered and claims are not handled.
			if (_commandDispatcher != null)
			{
				_commandDispatcher.RegisterHandler<ZProfileCmdMissionRewardClaim>(this);
			}
		}

		private void CleanupMission()
		{
			if (_commandDispatcher != null)
			{
				_commandDispatcher.UnRegisterHandler<ZProfileCmdMissionRewardClaim>(this);
			}
		}

		private void BeginLogicMission()
		{
			_missionsTableSettings = ZSettingsManager.instance.GetSettings<ZMissionsTableSettings>();
			var missions = new Dictionary<string, ZMissionProgress>();
			// Saved entries that have no matching settings are dropped. The saved current value
			// seeds each ZMission, and the stored progress is then read back from its mechanics.
			foreach (var pair in _dataProvider.data.missions.activeMissions)
			{
				var cachedMissionSettings = _missionsTableSettings.items.Find(x => x.id == pair.Key);

				if (cachedMissionSettings != null)
				{
					var mission = new ZMission(cachedMissionSettings, () => _dataProvider.data, ZEventBus.GetBus("appLogic"), ZEventBus.GetBus("gameplay"), pair.Value.current);
					BeginMissions(mission);

					var progress = new ZMissionProgress {current = mission.mechanics.current, target = mission.mechanics.target};
					missions.Add(pair.Key, progress);
				}
			}

			_dataProvider.data.missions.activeMissions.Clear();
			_dataProvider.data.missions.activeMissions = new Dictionary<string, ZMissionProgress>(missions);
			// Asks the table for further missions given the active ids and the completed list;
			// each is started at zero progress and announced.
			var missionSettings = _missionsTableSettings.GetNextMissions(_dataProvider.data.missions.activeMissions.Keys.ToList(),
				_dataProvider.data.missions.completedMissions);
			foreach (var settings in missionSettings)
			{
				PublishEvents(AddMission(settings));
			}
		}

		private void EndLogicMission()
		{
			// Copied to an array because EndMissions removes items from _activeMissions while
			// looping over them.
			EndMissions(_activeMissions.ToArray());
		}

		private List<ZProfileEvent> CompleteMission(string missionId)
		{
			var events = new List<ZProfileEvent>();

			// Profile data is updated first, so GetNextMissions sees this mission as completed and
			// not as active.
			_dataProvider.data.missions.activeMissions.Remove(missionId);
			_dataProvider.data.missions.completedMissions.Add(missionId);

			var mission = _activeMissions.Find(x => x.settings.id == missionId);
			EndMissions(mission);
			events.Add(new ZProfileEventMissionCompleted {missionId = missionId});

			var missionSettings = _missionsTableSettings.GetNextMissions(_dataProvider.data.missions.activeMissions.Keys.ToList(),
				_dataProvider.data.missions.completedMissions);
			foreach (var settings in missionSettings)
			{
				events.AddRange(AddMission(settings));
			}
			// The last event lists the active ids after the new missions have been added.
			events.Add(new ZProfileEventMissionActiveMissionsChanged {activeMissions = _dataProvider.data.missions.activeMissions.Keys.ToList()});

			return events;
		}

		private List<ZProfileEvent> AddMission(ZMissionSettings missionSettings)
		{
			var events = new List<ZProfileEvent>();

			var cachedMission = new ZMission(missionSettings, () => _dataProvider.data, ZEventBus.GetBus("appLogic"), ZEventBus.GetBus("gameplay"), 0);
			var progress = new ZMissionProgress {current = cachedMission.mechanics.current, target = cachedMission.mechanics.target};
			// Dictionary.Add throws if this id is already active.
			_dataProvider.data.missions.activeMissions.Add(missionSettings.id, progress);
			BeginMissions(cachedMission);
			events.Add(new ZProfileEventMissionAppeared() {missionId = missionSettings.id, progress = progress});


			return events;
		}

		private void BeginMissions(params ZMission[] missions)
		{
			for (int i = 0; i < missions.Length; i++)
			{
				var mission = missions[i];
				mission.Begin();
				// The listener is attached after Begin, so it only receives changes that come
				// after Begin.
				mission.progressChanged += OnMissionProgressChanged;
			
				_activeMissions.Add(mission);
			}
		}

		private void EndMissions(params ZMission[] missions)
		{
			for (int i = 0; i < missions.Length; i++)
			{
				var mission = missions[i];
				mission.End();
				mission.progressChanged -= OnMissionProgressChanged;

				_activeMissions.Remove(mission);
			}
		}

		private void OnMissionProgressChanged(ZMission mission, ZMissionProgress progress)
		{
			// Overwrites the stored progress for this mission id.
			_dataProvider.data.missions.activeMissions[mission.settings.id] = progress;
			PublishEvents(new ZProfileEventMissionProgressChanged
			{
				missionId = mission.settings.id,
				progress = progress
			});
		}

		private ZMissionsTableSettings _missionsTableSettings;
		/// <summary>
		/// The running mission instances, kept alongside the keys of the profile's activeMissions.
		/// </summary>
		private List<ZMission> _activeMissions = new List<ZMission>();

		private ZMissionGoalsTableSettings _goalsTableSettings;
		/// <summary>
		/// The single running goal, or null when the table gives no next goal.
		/// </summary>
		private ZMissionGoal _goal;
	}
}
