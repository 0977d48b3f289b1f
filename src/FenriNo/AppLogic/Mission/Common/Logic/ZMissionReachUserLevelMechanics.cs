/*
 * Tracks the player's level against a target level read from the "to" parameter. The starting
 * value comes from the profile rather than from the passed-in progress. Once attached, it listens
 * on the app-logic dispatcher and copies each new level into current, so level 7 against a target
 * of 10 reads 7 of 10.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionReachUserLevelMechanics : ZMissionBaseMechanics, ZIEventHandler<ZProfileEventLevelChanged>
    {
        int _to;
        public override int target { get { return _to; } }

        public ZMissionReachUserLevelMechanics(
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
            _to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;
            ZProfileData profileData = getProfileFunc();
            // The current argument is overwritten by the live profile level, so saved progress has
            // no effect here.
            this.current = profileData.progress.level;
        }

        protected override void DoAttach() {
            // Without a dispatcher no level events arrive, and current stays at its constructed
            // value.
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.RegisterHandler(this);
            }
        }

        protected override void DoDetach() {
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.UnRegisterHandler(this);
            }
        }

        public void Handle(ZProfileEventLevelChanged message) {
            current = message.newValue;
        }

    }
}
