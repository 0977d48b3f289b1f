/*
 * Tracks a chest-opening goal: the constructor reads the target count and an optional chest type,
 * DoAttach and DoDetach subscribe and unsubscribe the object on the event dispatcher, and Handle
 * counts each matching rewards-consumed event while subscribed.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    /// <summary>
    /// Counts chests whose rewards were consumed, optionally limited to one chest type.
    /// </summary>
    public class ZMissionOpenChestMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZProfileEventChestRewardsConsumed>
    {
        // --- Fields ---
        // -------------

        private string _chestType;
        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionOpenChestMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Missing "count" gives a target of zero; a non-numeric value makes Convert throw.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // An empty or missing "chest_type" lets every chest count.
            _chestType = parameters.ContainsKey("chest_type") ? Convert.ToString(parameters["chest_type"]) : string.Empty;
            // Both branches yield the passed value, so saved progress is resumed as given.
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
            // Counting starts only once this registration has run.
            _eventDispatcher.RegisterHandler<ZProfileEventChestRewardsConsumed>(this);
        }

        protected override void DoDetach()
        {
            // Chests consumed after this are not counted.
            _eventDispatcher.UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);
        }

        public void Handle(ZProfileEventChestRewardsConsumed message)
        {
            // Chest type must match exactly, case-sensitive.
            if (string.IsNullOrEmpty(_chestType) || message.chestType == _chestType)
            {
                // Each matching event adds exactly one, with no cap at target: with target 3 and
                // current 3, one more chest gives 4.
                current++;
            }
        }
    }
}
