/*
 * Accumulates the gold won from successful spins in PVE or PVP mode toward a gold total read from
 * the "count" parameter, resuming from saved progress. It listens on the gameplay dispatcher while
 * attached and adds the value of each spin's gold reward. The target is therefore an amount of
 * gold, not a number of spins.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionStealGoldMechanics : ZMissionBaseMechanics, ZIEventHandler<ZGpEventSpinDone>
    {
        int _count;
        public override int target { get { return _count; } }

        public ZMissionStealGoldMechanics(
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
            // Defence-mode spins are not counted, even when they bring gold.
            if (message.gameplayModeType == ZGameplayModeType.PVE || message.gameplayModeType == ZGameplayModeType.PVP) {
                if (message.isSuccessful) {
                    // Only the first gold reward in the list is counted, and a spin with no gold
                    // reward adds nothing. For example, a PVE win with 150 gold moves current from
                    // 400 to 550.
                    ZRewardGoldSettings gold = message.rewards.Find((x) => { return x is ZRewardGoldSettings; }) as ZRewardGoldSettings;
                    if (gold != null) {
                        current += gold.value;
                    }
                }
            }
        }

    }

}
