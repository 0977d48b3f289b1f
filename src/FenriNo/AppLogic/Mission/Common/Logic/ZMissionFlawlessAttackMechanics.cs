/*
 * Counts flawless games finished in Pve or Revenge mode toward the "count" target. It listens to
 * the same game-finished event as the gold-stealing counter, but it checks isFlawless instead of
 * isSuccessful and adds one per game instead of an amount. Starting progress is the current value
 * passed to the constructor.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionFlawlessAttackMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventGameFinished>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionFlawlessAttackMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "count" key gives a target of zero. The value is converted with
            // Convert.ToInt32.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches keep the passed-in progress as the starting count.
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
            // Games in any mode other than Pve or Revenge are ignored, even if flawless.
            if (message.gameplayModeSettings.type == ZGameplayModeType.Pve ||
                message.gameplayModeSettings.type == ZGameplayModeType.Revenge)
            {
                // isSuccessful is not checked here. Only the isFlawless flag decides whether the
                // game counts.
                if (message.isFlawless)
                {
                    current += 1;
                }
            }
        }
    }
}
