/*
 * Reports the results stage after a game: end-of-game rewards, the spinner outcome, stone
 * selection and, for Retrive, the reward claim. The gameplay bus delivers the game-finished event,
 * which records the mode and clears the stone-won flag; the later named events read that mode. The
 * spinner result sets the flag and the reward claim reports it, so the flow relies on game end,
 * then spinner, then claim.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Analytics.Ext;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Gameplay.Controller;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerGameplayResults : ZAnalyticsTrackerT<ZAnalyticsEventGameplayResults>,
                                                    ZIEventHandler<ZGpEventGameFinished>
    {
        /// <summary>
        /// Cleared on each game finish, set from the spinner result and read only when a Retrive
        /// reward is claimed.
        /// </summary>
        private bool                  _isStoneWon;
        /// <summary>
        /// Taken from the finished game's settings; Escape until the first game-finished event.
        /// </summary>
        private ZGameplayModeType     _gameType = ZGameplayModeType.Escape;

        protected override void DoBegin()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
            this.SubscribeEvent(ZAnalyticsEventGameplayResults.eventSpinnerResult, OnSpinnerResult);
            this.SubscribeEvent(ZAnalyticsEventGameplayResults.eventStoneSelected, OnStoneSelected);
            this.SubscribeEvent("geme_result_reward_claim",                       OnGameResultRewardClaim);
        }

        protected override void DoEnd()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);
            this.TryUnsubscribeEvent(ZAnalyticsEventGameplayResults.eventSpinnerResult, OnSpinnerResult);
            this.TryUnsubscribeEvent(ZAnalyticsEventGameplayResults.eventStoneSelected, OnStoneSelected);
            this.TryUnsubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            _isStoneWon  = false;
            _gameType = message.gameplayModeSettings.type;
            // Only Raide, Revenge and Retrive games report stars, gold and stone; other modes only
            // reset state.
            if (_gameType == ZGameplayModeType.Raide || _gameType == ZGameplayModeType.Revenge || _gameType == ZGameplayModeType.Retrive)
            {
                // stars_amount is the summed count of all star rewards in the message, 0 if there
                // are none; for example, two star rewards of 1 and 2 give 3.
                var eventParameters = new Dictionary<string, object>
                {
                    { "stars_amount", message.rewards.OfType<ZRewardStarSettings>().Sum(x => x.count) }
                };

                TrackEvent(ZAnalyticsEventGameplayResults.eventGameFinished, eventParameters);

                eventParameters = new Dictionary<string, object>
                {
                    { "gold_amount", message.GetGold() }
                };

                TrackEvent(ZAnalyticsEventGameplayResults.eventPvpGoldWon, eventParameters);

                eventParameters = new Dictionary<string, object>
                {
                    { "stone_power", message.GetOrbValue() }
                };

                TrackEvent(ZAnalyticsEventGameplayResults.eventPvpStoneWon, eventParameters);
            }
        }
        
        private void OnSpinnerResult(ZEventContext context)
        {
            // The flag comes from the context value keyed by spinner_result and is stored in every
            // mode, though the event is tracked only for Raide.
            _isStoneWon = context.GetValue<bool>(ZAnalyticsEventGameplayResults.eventSpinnerResult);
            if (_gameType == ZGameplayModeType.Raide)
            {
                TrackEvent(ZAnalyticsEventGameplayResults.eventSpinnerResult, this.TryGetContextParams(context));
            }
        }
        
        private void OnStoneSelected(ZEventContext context)
        {
            // Tracked in every mode, with whatever parameters TryGetContextParams returns for the
            // context.
            TrackEvent(ZAnalyticsEventGameplayResults.eventStoneSelected, this.TryGetContextParams(context));
        }
        
        private void OnGameResultRewardClaim(ZEventContext eventContext)
        {
            // Only Retrive claims report the stone-won flag, as retrive_result on the defence
            // retrive event.
            if (_gameType == ZGameplayModeType.Retrive)
            {
                TrackEvent(ZAnalyticsEventGameplayResults.eventDefenceRetriveResult, "retrive_result", _isStoneWon);
            }
        }
    }
}
