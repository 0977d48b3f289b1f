/*
 * Counts successful PVE or PVP spins that yield a positive orb reward toward a target from the
 * "count" parameter, resuming from saved progress. Each qualifying spin adds exactly 1, however
 * large the orb's value. That is what sets it apart from the mechanics that sums orb values. It
 * listens on the gameplay dispatcher between attach and detach.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionStealStonesMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventSpinDone>
    {
        int _count;
        public override int target { get { return _count; } }

        public ZMissionStealStonesMechanics(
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
            // Defence-mode spins never count. Neither do failed spins, or spins whose first orb
            // reward is missing or not above zero.
            if (message.gameplayModeType == ZGameplayModeType.PVE || message.gameplayModeType == ZGameplayModeType.PVP) {
                if (message.isSuccessful) {
                    ZRewardOrbSettings stone = message.rewards.Find((x) => { return x is ZRewardOrbSettings; }) as ZRewardOrbSettings;
                    if (stone != null && stone.value > 0) {
                        // An orb worth 5 still adds only 1, so with count 3, three qualifying
                        // spins reach the target.
                        current++;
                    }
                }
            }
        }

    }

}
