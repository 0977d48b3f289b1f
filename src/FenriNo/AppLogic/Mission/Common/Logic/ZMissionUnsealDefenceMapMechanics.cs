/*
 * Counts completed defence-map unsealings toward a target from the "count" parameter, resuming
 * from saved progress. It can be limited to maps of a single rarity. It receives unseal events
 * from the app-logic dispatcher while attached and adds 1 for each matching event.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionUnsealDefenceMapMechanics : ZMissionBaseMechanics, ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>
    {
        /// <summary>
        /// Sentinel meaning no rarity filter. It is used when "defence_map_rarity" is absent, so a
        /// configured rarity of -1 also disables the filter.
        /// </summary>
        const int _ignoreRarityValue = -1;

        int _count;
        int _rarity;
        public override int target { get { return _count; } }

        public ZMissionUnsealDefenceMapMechanics(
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
            _count  = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            _rarity = parameters.ContainsKey("defence_map_rarity") ? Convert.ToInt32(parameters["defence_map_rarity"]) : _ignoreRarityValue;
            this.current = (current == 0) ? 0 : current;
        }

        protected override void DoAttach() {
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

        public void Handle(ZProfileEventDefenceUnsealingCompleted message) {
            // The unsealed map is cast to ZDefenceMapBaseSettings to read its rarity. For example,
            // with rarity 2 configured, a rarity-1 map adds nothing while a rarity-2 map adds 1.
            if (_rarity == _ignoreRarityValue || (((ZDefenceMapBaseSettings)message.mapUnsealed).rarity == _rarity)) {
                current++;
            }
        }

    }
}
