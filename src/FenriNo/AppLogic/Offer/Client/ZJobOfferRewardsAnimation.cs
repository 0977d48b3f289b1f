/*
 * Waits a fixed two seconds, then shows one chest reward popup for each rewards-consumed event
 * stored in the chest manager's event holder. It waits for each popup to close before opening the
 * next, and always answers success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Client
{
    public class ZJobOfferRewardsAnimation : ZJob<ZAnsSimple>
    {
        private List<ZRewardBaseSettings> _rewardsList;

        public ZJobOfferRewardsAnimation(List<ZRewardBaseSettings> rewardsList)
        {
            _rewardsList = rewardsList;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            // The delay runs before the events are read, so events recorded during these two
            // seconds are included.
            yield return new WaitForSeconds(2);
            var events = ZNewGlob<ZChestManager>.instance.eventHolder.Get<ZProfileEventChestRewardsConsumed>();

            //// If have events, play reward popups
            if (events != null)
            {
                //// Check all events
                for (int eIt = 0; eIt < events.Count; eIt++)
                {
                    // The popup's controller is taken from the component the UI manager returns
                    // and is then set up with the current event.
                    var popup = ((Component)ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.chestRewardPopup)).GetComponent<ZUiChestRewardPopupController>();

                    popup.Setup(events[eIt]);

                    // Popups are shown one at a time: the loop waits until this one closes before
                    // showing the next.
                    yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));
                }
            }

            yield return null;

            // Success is reported even when there were no events.
            Fetch(new ZAnsSimple(true));
        }
    }
}
