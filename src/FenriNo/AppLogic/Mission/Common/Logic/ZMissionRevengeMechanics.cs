/*
 * Counts successful spins in PVP mode toward a target from the "count" parameter, resuming from
 * the saved value passed in. Handling is active only between attach and detach, through the
 * gameplay dispatcher. Each successful PVP spin adds exactly 1, whatever its rewards.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionRevengeMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventSpinDone>
    {
        int _count;
        public override int target { get { return _count; } }

        public ZMissionRevengeMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher,
            Dictionary<string, object> parameters,
            int current)
            : base(
                getProfileFunc,
                appLogicEventDispatcher,
                gameplayEventDispatcher,
                parameters,
                current
            ) {
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches yield the passed-in value, so saved progress is kept as given.
            this.current = (current == 0) ? 0 : current;
        }

        protected override void DoAttach() {
            if (_gameplayEventDispatcher != null)
                _gameplayEventDispatcher.RegisterHandler(this);
        }

        protected override void DoDetach() {
            if (_gameplayEventDispatcher != null)
            {
                _gameplayEventDispatcher.UnRegisterHandler(this);
            }
        }

        public void Handle(ZGpEventSpinDone message) {
            // A spin must match both the mode and success. For example, with count 3, three
            // successful PVP spins take current from 0 to 3.
            if (message.gameplayModeType == ZGameplayModeType.PVP && message.isSuccessful) {
                current++;
            }
        }

    }

}
