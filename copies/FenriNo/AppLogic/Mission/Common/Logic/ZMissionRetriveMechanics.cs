/*
 * Counts successful spins in Retrive mode as mission progress, with the target taken from the
 * "count" parameter. The constructor restores saved progress. DoAttach registers this object for
 * spin-done events and DoDetach unregisters it. Between those calls, each dispatched spin passes
 * through Handle, which adds one when both checks hold.
 */
using FenriNo.Common.Events;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    /// <summary>
    /// Counts successful spins in Retrive mode toward "count".
    /// </summary>
    public class ZMissionRetriveMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventSpinDone>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionRetriveMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Missing "count" gives a target of zero.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches yield the passed value, so saved progress comes through unchanged: 0
            // stays 0 and 7 stays 7.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // Comparing progress with this target is left to the base class.
            get { return _count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            // Progress only changes for spins dispatched after this registration.
            _eventDispatcher.RegisterHandler<ZGpEventSpinDone>(this);
        }

        protected override void DoDetach()
        {
            // Unregisters the same event type that DoAttach registered.
            _eventDispatcher.UnRegisterHandler<ZGpEventSpinDone>(this);
        }

        public void Handle(ZGpEventSpinDone message)
        {
            // Both the mode and success must hold; failed or other-mode spins are ignored.
            if (message.gameplayModeType == ZGameplayModeType.Retrive && message.isSuccessful)
            {
                // Adds one step per qualifying spin. With count 10 and saved progress 7, three
                // more successful Retrive spins bring progress to 10.
                current += 1;
            }
        }
    }
}
