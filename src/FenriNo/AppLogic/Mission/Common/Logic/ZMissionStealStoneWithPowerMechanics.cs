/*
 * Sums the value of orb rewards won in successful spins toward a total taken from the
 * "stone_power" parameter, resuming from saved progress. Unlike the other spin-based mechanics
 * here, it does not check the gameplay mode, so any successful spin with an orb reward counts. It
 * registers with the gameplay dispatcher only while attached.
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

    public class ZMissionStealStoneWithPowerMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventSpinDone>
    {
        int _stonePower;
        public override int target { get { return _stonePower; } }

        public ZMissionStealStoneWithPowerMechanics(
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
            // A missing key gives a target of 0.
            _stonePower = parameters.ContainsKey("stone_power") ? Convert.ToInt32(parameters["stone_power"]) : 0;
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
            if (message.isSuccessful) {
                ZRewardOrbSettings stone = message.rewards.Find((x) => { return x is ZRewardOrbSettings; }) as ZRewardOrbSettings;
                // Only the first orb reward is read, and a value of zero or below is ignored, so
                // current never decreases. For example, orbs worth 3 and then 4 take current from
                // 0 to 7.
                if (stone != null && stone.value > 0) {
                    current += stone.value;
                }
            }
        }

    }

}
