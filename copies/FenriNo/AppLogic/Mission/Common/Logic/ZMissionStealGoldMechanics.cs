/*
 * Adds up gold from successful games finished in Pve or Revenge mode toward the "count" target.
 * The handler reads the mode from the event's gameplayModeSettings and skips every other mode. It
 * also skips unsuccessful games, and otherwise adds the event's gold amount. Starting progress is
 * the current value passed to the constructor.
 */
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionStealGoldMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventGameFinished>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionStealGoldMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Here "count" is a gold total, not a number of games. A missing key gives a target of
            // zero.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            get { return _count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZGpEventGameFinished>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZGpEventGameFinished>(this);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            // Only these two ZGameplayModeType values pass. Games in any other mode are ignored.
            if (message.gameplayModeSettings.type == ZGameplayModeType.Pve ||
                message.gameplayModeSettings.type == ZGameplayModeType.Revenge)
            {
                // An unsuccessful game adds nothing, even when message.gold is nonzero.
                if (message.isSuccessful)
                {
                    // For example, with a target of 1000, a successful Pve game with gold 400
                    // followed by a Revenge game with gold 700 gives a current of 1100.
                    current += message.gold;
                }
            }
        }
    }
}
