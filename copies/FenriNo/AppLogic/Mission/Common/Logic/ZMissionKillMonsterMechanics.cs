/*
 * Counts destroyed room objects toward the "count" target, optionally limited to one kind named by
 * "monster_name". Each ZGpEventRoomObjectDestroyed is turned into a key through ZRoomObjectTypes
 * and compared with the configured name. Starting progress is the current value passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Gameplay.Dungeon;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public class ZMissionKillMonsterMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventRoomObjectDestroyed>
    {
        // --- Fields ---
        // -------------

        private string _objectKey;
        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionKillMonsterMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Without "monster_name" the filter stays empty, and the check in Handle then lets
            // every destroyed object count.
            _objectKey = parameters.ContainsKey("monster_name") ? Convert.ToString(parameters["monster_name"]) : string.Empty;
            // Both branches give the passed-in value, so earlier kills carry over.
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
            _eventDispatcher.RegisterHandler<ZGpEventRoomObjectDestroyed>(this);
        }

        protected override void DoDetach()
        {
            _eventDispatcher.UnRegisterHandler<ZGpEventRoomObjectDestroyed>(this);
        }

        public void Handle(ZGpEventRoomObjectDestroyed message)
        {
            // The lookup turns the event's objectType into a string key that can be compared with
            // the "monster_name" parameter.
            string key = ZRoomObjectTypes.GetKeyByType(message.objectType);

            // The match is exact ordinal string equality, so the configured name must match the
            // key's spelling and case. An empty filter accepts every object.
            if (string.IsNullOrEmpty(_objectKey) || key == _objectKey)
            {
                current += 1;
            }
        }
    }
}
