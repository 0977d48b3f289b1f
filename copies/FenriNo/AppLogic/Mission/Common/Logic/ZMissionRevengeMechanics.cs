/*
 * Counts successful Revenge games as mission progress toward the "count" parameter. The
 * constructor restores saved progress. Game-finished events then reach Handle while this object is
 * registered: DoAttach registers it and DoDetach removes it. The mode is read from the game's mode
 * settings rather than from the event itself.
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
    /// <summary>
    /// Counts successful Revenge games toward "count".
    /// </summary>
    public class ZMissionRevengeMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventGameFinished>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionRevengeMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // Missing "count" gives a target of zero.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches yield the passed value, so saved progress is restored as given. For
            // example, 2 stays 2.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // The target is fixed once the constructor has read "count".
            get { return _count; }
        }

        // --- Methods ---
        // ---------------

        protected override void DoAttach()
        {
            // Subscribes to game-finished events, not spin events, so progress moves once per
            // finished game.
            _eventDispatcher.RegisterHandler<ZGpEventGameFinished>(this);
        }

        protected override void DoDetach()
        {
            // Unregisters the same event type that DoAttach registered, so later games leave
            // progress unchanged.
            _eventDispatcher.UnRegisterHandler<ZGpEventGameFinished>(this);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            // Failed Revenge games and all other modes do not count.
            if (message.gameplayModeSettings.type == ZGameplayModeType.Revenge && message.isSuccessful)
            {
                // Adds one per qualifying game. With count 5 and saved progress 4, one successful
                // Revenge game brings progress to 5.
                current += 1;
            }
        }
    }
}
