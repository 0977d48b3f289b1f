/*
 * Opens a chest through the profile, shows the rewards it yields, and answers with the profile's
 * reward event. CoExecute subscribes to the rewards-consumed event, publishes the open command and
 * waits for the event. It then shows the chest reward popup with that event and waits until the
 * popup is no longer shown. The job's answer therefore arrives only after the popup has been
 * dismissed.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Client
{
    public class ZJobChestOpen : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventChestRewardsConsumed>
    {
        private int _slotIndexToOpen;
        private string _chestType;
        private ZProfileEventChestRewardsConsumed _message;

        
        public ZJobChestOpen(int slotIndex, string chestType)
        {
            _slotIndexToOpen = slotIndex;
            _chestType = chestType;
        }

        /// <summary>
        /// Used when only a chest type is known; slotIndex -1 is then sent in the command.
        /// </summary>
        public ZJobChestOpen(string chestType)
        {
            _chestType = chestType;
            _slotIndexToOpen = -1;
        }
        
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventChestRewardsConsumed eventRewardsConsumed)
        {
            _message = eventRewardsConsumed;
        }

        private IEnumerator CoExecute()
        {
            // Subscribed before the command is published, so a reply raised as soon as the command
            // is handled finds the handler in place.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestRewardsConsumed>(this);

            // Reset after subscribing; a reply kept from an earlier run would otherwise skip the
            // wait.
            _message = null;

            ZProfileCmdChestOpen cmd = new ZProfileCmdChestOpen {slotIndex = _slotIndexToOpen, chestType = _chestType};
            ZCommandBus.GetBus("appLogic").Publish(cmd);
            
            yield return new WaitWhile(() => _message == null);

            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);


            // The popup controller is set up with the same event object that is later returned in
            // the answer.
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.chestRewardPopup).GetComponent<ZUiChestRewardPopupController>()
                .Setup(_message);


            //Показываем окно с наградами
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.chestRewardPopup));

            // Reached only once IsPopupShown reports false for the reward popup, so callers resume
            // after it has closed.
            Fetch(new ZAnsProfileEvent(_message));
        }
    }
}
