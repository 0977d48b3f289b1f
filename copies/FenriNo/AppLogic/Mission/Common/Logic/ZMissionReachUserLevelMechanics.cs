/*
 * Tracks the player's profile level as mission progress against a target read from the "to"
 * parameter. The constructor reads the profile once through the supplied function and seeds
 * progress from it. After DoAttach registers this object for level-changed events, each dispatched
 * change overwrites progress. DoDetach removes that registration.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    /// <summary>
    /// Mirrors the player level toward "to".
    /// </summary>
    public class ZMissionReachUserLevelMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventLevelChanged>
    {
        // --- Fields ---
        // -------------

        private int _to;

        // --- Constructor ---
        // -------------------

        public ZMissionReachUserLevelMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Convert.ToInt32 accepts boxed numbers or numeric strings, so "5" becomes 5. A value
            // it cannot convert throws here during construction.
            _to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;

            // The profile function is called once, at construction, so a profile must already be
            // available when the mission is built.
            var profile = getProfileFunc();

            // Starts from the profile level, ignoring the saved current value.
            this.current = profile.progress.level;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // The target is fixed at construction; later changes to the parameters dictionary do
            // not affect it.
            get { return _to; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZProfileEventLevelChanged>(this);
        }

        protected override void DoDetach()
        {
            // Unregisters the same event type that DoAttach registered, so dispatched level
            // changes stop updating progress.
            _eventDispatcher.UnRegisterHandler<ZProfileEventLevelChanged>(this);
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            // Replaces the value; a lower new level lowers progress.
            current = message.newValue;
        }
    }
}
