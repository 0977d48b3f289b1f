/*
 * Tracks progress toward finishing a configured set of missions. The target is the number of ids
 * listed in the "missions" parameter, and current is how many of those ids are completed. The
 * constructor seeds progress from the profile's completed missions, so a listed mission finished
 * before this tracker was built still counts. After attach, each mission-completed event for a
 * listed id that is not yet recorded adds that id and recomputes current.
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
    public class ZMissionCompleteMissionsMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventMissionCompleted>
    {
        // --- Fields ---
        // -------------

        private List<string> _missionsToCompete;
        private List<string> _completedMissions;

        // --- Constructor ---
        // -------------------

        public ZMissionCompleteMissionsMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "missions" key yields an empty string, which leaves both lists empty and
            // the target at zero.
            var missionsString = parameters.ContainsKey("missions") ? parameters["missions"].ToString() : string.Empty;

            _missionsToCompete = new List<string>();
            _completedMissions = new List<string>();

            if (!string.IsNullOrEmpty(missionsString))
            {
                // Ids are split on commas only and kept exactly as written, so "a,b" gives "a" and
                // "b", while "a, b" gives "a" and " b".
                _missionsToCompete.AddRange(missionsString.Split(','));
            }

            var profile = getProfileFunc();

            // The current value passed to the constructor is replaced by the count of listed ids
            // already in the profile. For ids "a,b,c" with only "b" completed, current starts at
            // 1.
            _completedMissions.AddRange(profile.missions.completedMissions.Where(x => _missionsToCompete.Contains(x)));
            this.current = _completedMissions.Count;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            get { return _missionsToCompete.Count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZProfileEventMissionCompleted>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventMissionCompleted>(this);
        }

        public void Handle(ZProfileEventMissionCompleted message)
        {
            // The second check stops a repeated event for the same mission from counting twice.
            if (_missionsToCompete.Contains(message.missionId) && !_completedMissions.Contains(message.missionId))
            {
                _completedMissions.Add(message.missionId);
                current = _completedMissions.Count;
            }
        }
    }
}
