/*
 * Tracks whether one goal is met by comparing its mechanics' current value with the target, and
 * raises completed when that first becomes true. The mechanics always start from 0 and are
 * attached with no owning mission. End clears the mechanics reference, so End must be the goal's
 * last call.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionGoal
    {
        ZMissionBaseMechanics _mechanics;
        public ZMissionGoalSettings settings { get; private set; }

        bool _isCompleted;
        public bool isCompleted
        {
            get
            {
                return _isCompleted;
            }
            private set
            {
                // Only a change of value is acted on, and completed fires only on the switch to
                // true. A later drop back to false is recorded without any event.
                if (_isCompleted != value)
                {
                    _isCompleted = value;
                    if (_isCompleted && completed != null)
                        completed(this);
                }
            }
        }

        public event Action<ZMissionGoal> completed;

        public ZMissionGoal(ZMissionGoalSettings settings, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Func<ZProfileData> getProfileData)
        {
            this.settings = settings;
            _mechanics = ZMissionMechanicsFactory.Create(settings.mechanics, getProfileData, appLogicEventDispatcher, gameplayEventDispatcher, (Dictionary<string, object>)settings.mechanicsParams, 0);

            // No handler can be subscribed to completed yet, so a goal already met here only sets
            // the flag. The check in Begin then sees no change and does not raise the event.
            CheckCompletedMissions();
        }

        public void Begin()
        {
            _mechanics.progressChanged += OnProgressChanged;
            _mechanics.Attach(null);

            CheckCompletedMissions();
        }

        public void End()
        {
            _mechanics.progressChanged -= OnProgressChanged;
            _mechanics.Detach();
            _mechanics = null;
        }

        void CheckCompletedMissions()
        {
            isCompleted = (_mechanics.current >= _mechanics.target);
        }

        void OnProgressChanged(ZMissionProgress missionProgress)
        {
            isCompleted = (missionProgress.current >= missionProgress.target);
        }
    }
}
