/*
 * Counts successful spins in defence mode toward a target taken from the "count" parameter,
 * starting from the saved progress passed in. It registers with the gameplay dispatcher on attach
 * and unregisters on detach. Each matching spin adds 1, so with count 5 and saved progress 2,
 * three more successful defence spins reach the target.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionRetriveMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventSpinDone>
    {
        int _count;
        public override int target { get { return _count; } }

        public ZMissionRetriveMechanics(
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
            // A missing "count" leaves the target at 0, which a current of 0 already meets.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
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
            // Failed spins and spins in any other mode leave current unchanged.
            if (message.gameplayModeType == ZGameplayModeType.DEFENCE && message.isSuccessful) {
                current++;
            }
        }

    }
}
