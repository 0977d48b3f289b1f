/*
 * Tracks a star-collecting goal: the constructor reads the target from the parameters and resumes
 * saved progress, DoAttach and DoDetach subscribe and unsubscribe the object on the event
 * dispatcher, and Handle adds each qualifying game's stars to current while subscribed.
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
    /// <summary>
    /// Sums stars earned from successful Pve, Retrive and Revenge games toward "count".
    /// </summary>
    public class ZMissionGetStarsMechanics :
        ZMissionBaseMechanics,
        ZIEventHandler<ZGpEventGameFinished>
    {
        // --- Fields ---
        // -------------

        private int _count;

        // --- Constructor ---
        // -------------------

        public ZMissionGetStarsMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
            Dictionary<string, object> parameters,
            int current) : base(getProfileFunc, eventDispatcher, parameters, current)
        {
            // A missing "count" gives a target of zero; a value like "15" converts to 15, while a
            // non-numeric one makes Convert throw.
            _count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
            // Both branches give the passed value, so saved progress is resumed unchanged.
            this.current = current == 0 ? 0 : current;
        }

        // --- Properties ---
        // ------------------

        public override int target
        {
            // Nothing caps current at this target, so a three-star game at 9 of 10 gives 12.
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
            // After unsubscribing, finished games no longer add stars.
            _eventDispatcher.UnRegisterHandler<ZGpEventGameFinished>(this);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            // Stars from any other mode are ignored.
            if (message.gameplayModeSettings.type == ZGameplayModeType.Pve ||
                message.gameplayModeSettings.type == ZGameplayModeType.Retrive ||
                message.gameplayModeSettings.type == ZGameplayModeType.Revenge)
            {
                // A failed game adds nothing, whatever stars it reports.
                if (message.isSuccessful)
                {
                    // Adds the star count of the game, e.g. three stars raise current by three.
                    current += message.stars;
                }
            }
        }
    }
}
