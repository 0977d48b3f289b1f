/*
 * Tracks the highest unlocked PvE level against the "to" target. The constructor seeds current
 * from the profile's levelsProgress keys. After attach, each level-unlocked event raises current
 * only when the unlocked level is higher, so progress never goes down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionReachPveLevelMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventPveLevelUnlocked>
    {
        // --- Fields ---
        // -------------

        private int _to;

        // --- Constructor ---
        // -------------------

        public ZMissionReachPveLevelMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "to" key gives a target of zero.
            _to = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;

            var profile = getProfileFunc();

            // The largest key is taken as the level reached. Max needs at least one key, because
            // it throws on an empty collection.
            var maxLevel = profile.pve.levelsProgress.Keys.Max();

            // The current argument passed to the constructor is replaced, so starting progress
            // always comes from the profile.
            this.current = maxLevel;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            get { return _to; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            _eventDispatcher.RegisterHandler<ZProfileEventPveLevelUnlocked>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZProfileEventPveLevelUnlocked>(this);
        }

        public void Handle(ZProfileEventPveLevelUnlocked message)
        {
            // For example, if current is 7, unlocking level 5 changes nothing, while unlocking
            // level 9 sets current to 9.
            if (current < message.unlockdeLevel){
                current = message.unlockdeLevel;
            }
        }
    }
}
