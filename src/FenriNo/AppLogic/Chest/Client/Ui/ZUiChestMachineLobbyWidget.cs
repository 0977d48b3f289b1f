/*
 * Shows the chest machine in the lobby: a star progress bar toward the next chest, the upcoming
 * chest's sprite, and a row of chest slot widgets. Before showing, it reads settings and profile
 * data from ZChestManager and skips any slot whose put-to-slot event is still pending in the
 * manager's event holder. After showing, it subscribes to three profile events on the "appLogic"
 * bus, unsubscribes before hiding, and replays the first pending put-to-slot event. That event
 * drives CoPutChestToSlot, which animates the chest onto its slot and then raises
 * chestReciveAnimationFinishHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Logic.Actions;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
	public class ZUiChestMachineLobbyWidget
	: ZUiInteractableWidget
	, ZIEventHandler<ZProfileEventChestStarsSet>
	, ZIEventHandler<ZProfileEventChestNextTypeChanged>
	, ZIEventHandler<ZProfileEventChestPutToSlot>
	{
        /// <summary>
        /// Raised at the end of CoPutChestToSlot, after the put-chest action has finished and the
        /// slot's interactability has been restored.
        /// </summary>
        public event Action chestReciveAnimationFinishHandler;

        /// <summary>
        /// The machine's content object, where the consumables a chest gives fly from.
        /// </summary>
        public GameObject content { get { return _content; } }

        //-------------------------------------------------------------------------
        protected override void DoWillShow(object _Context)
        {
            ZChestGeneralSettings settings = ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>();
            // Cached here because SetStarsCount divides by it, and this runs before DoDidShow
            // registers the stars handler.
            _starsToNewChest = settings.starsToNewChest;

            ZProfileDataChest data = ZChestManager.instance.profileData;
            // With no profile data, the bar, the text and the upcoming sprite keep their previous
            // values.
            if (data != null)
            {
                SetStarsCount(data.stars);
                SetUpcomingChestType(data.nextChestType);
            }
             
            List<ZProfileEventChestPutToSlot> events = ZChestManager.instance.eventHolder.Get<ZProfileEventChestPutToSlot>();
            Array.ForEach(_slotWidgets, x=> 
            {
                if (x != null)
                {
                    ZProfileDataChestSlot chestSlot = ZChestManager.instance.GetSlotData(x.slotIndex);
                    if (chestSlot != null)
                    {
                        // Slots named by a pending put-to-slot event are left as they are, so that
                        // CoPutChestToSlot sets them up when its animation starts.
                        bool hasAnimatedSlot = events.Any(y => y.slotIndex == chestSlot.index);
                        if (!hasAnimatedSlot)
                        {
                            x.Setup(chestSlot.state, chestSlot.chestType);
                        }
                    }
				}
            });
        }

        //-------------------------------------------------------------------------
        protected override void DoDidShow(object _Context)
        {
            // Handlers are only registered while shown; DoWillShow brings the display up to date
            // from profile data on each show.
            ZEventBus.GetBus("appLogic").RegisterHandler(this as ZIEventHandler<ZProfileEventChestStarsSet>);
            ZEventBus.GetBus("appLogic").RegisterHandler(this as ZIEventHandler<ZProfileEventChestNextTypeChanged>);
            ZEventBus.GetBus("appLogic").RegisterHandler(this as ZIEventHandler<ZProfileEventChestPutToSlot>);

            var putToSlotEvents = ZChestManager.instance.eventHolder.Get<ZProfileEventChestPutToSlot>();
            // Only the first pending event is replayed here; the coroutine it starts removes that
            // event from the holder.
            if (putToSlotEvents.Count > 0)
            {
                ZProfileEventChestPutToSlot eventData = putToSlotEvents[0];
                Handle(eventData);
            }
        }

        //-------------------------------------------------------------------------
        protected override void DoWillHide()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler(this as ZIEventHandler<ZProfileEventChestStarsSet>);
            ZEventBus.GetBus("appLogic").UnRegisterHandler(this as ZIEventHandler<ZProfileEventChestNextTypeChanged>);
            ZEventBus.GetBus("appLogic").UnRegisterHandler(this as ZIEventHandler<ZProfileEventChestPutToSlot>);
        }

        //-------------------------------------------------------------------------
        protected override void DoSetInteraction(bool value)
        {
            Array.ForEach(_slotWidgets, x => x.isInteractable = value);
        }

		//-------------------------------------------------------------------------
		public void Handle(ZProfileEventChestStarsSet message)
		{
			SetStarsCount(message.newValue);
        }

		//-------------------------------------------------------------------------
		public void Handle(ZProfileEventChestNextTypeChanged message)
		{
			SetUpcomingChestType(message.chestType);
		}

        //-------------------------------------------------------------------------
        public void Handle(ZProfileEventChestPutToSlot message)
        {
            // The coroutine runs on ZUiManager rather than on this widget, so its lifetime is tied
            // to the manager's object.
            ZUiManager.instance.StartCoroutine(CoPutChestToSlot(message));
        }
        
		//-------------------------------------------------------------------------
		public ZUiChestSlotWidget GetSlotWidget(int _Index)
        {
            return _slotWidgets[_Index];  
        }
        
		//-------------------------------------------------------------------------
		public IEnumerable<ZUiChestSlotWidget> GetSlotWidgets()
        {
            return _slotWidgets;
        }

		//-------------------------------------------------------------------------
		public IEnumerator CoPutChestToSlot(ZProfileEventChestPutToSlot message)
        {
			// Waits until the event is in the manager's holder, then removes it so that a later
			// show does not replay it.
			yield return new WaitWhile(() =>
				!ZChestManager.instance.eventHolder.Contains(message)
			);
			ZChestManager.instance.eventHolder.Remove(message);
            yield return new WaitForSeconds(1f);
            // The animation waits until the lobby screen is shown with no popup on top; until then
            // the coroutine keeps waiting.
            yield return new WaitUntil(() => 
                ZUiManager.instance.IsScreenShown("lobby_screen") && 
                !ZUiManager.instance.isPopupShown);

            ZSfxManager.instance.Play("chest_machine_activated");

            // Indexes the array directly with the event's slotIndex, so each widget's array
            // position must match its slotIndex.
            ZUiChestSlotWidget slotWidget = GetSlotWidget(message.slotIndex);
            // The slot shows as LockedAndLoaded and accepts no input while the put-chest action
            // plays.
            slotWidget.Setup(ZProfileDataChestSlot.State.LockedAndLoaded, message.chestType);
            slotWidget.isInteractable = false;

            // The action receives the slot's GameObject as "target" and its homePosition as
            // "chest_conveyor_pos_finish".
            ZAction a = _aspectAction.PlayAction(_putChestAction, "target", slotWidget.gameObject, "chest_conveyor_pos_finish", slotWidget.homePosition);

            yield return ZUiManager.instance.WaitAction(a);

            ZSfxManager.instance.Stop("chest_machine_activated", 0f);

            // Restores the slot to the widget's own interaction state, which may have changed
            // during the animation.
            slotWidget.isInteractable = isInteractable;
            chestReciveAnimationFinishHandler?.Invoke();
        }
		
		//-------------------------------------------------------------------------
		private void SetStarsCount(int starsCount)
        {
            // Example: 3 stars with 10 needed gives a bar value of 0.3 and the text "3/10"; the
            // float casts keep the division from truncating to 0.
            _progressBar.value = (float)starsCount / (float)_starsToNewChest;
            _progressText.text = string.Format("{0}/{1}", starsCount, _starsToNewChest);
        }

		//-------------------------------------------------------------------------
		private void SetUpcomingChestType(string chestType)
		{
			// Any other type, such as "mystic", leaves the current sprite unchanged.
			if (chestType == "gold" || chestType == "tutorial3" || chestType == "tutorial4")
            {
                _imageUpcommingChestType.sprite = _chestBig;
            }
            if (chestType == "wooden" || chestType == "tutorial1" || chestType == "tutorial2")
            {
                _imageUpcommingChestType.sprite = _chestCommon;
            }
        }

		[SerializeField]
		private Sprite _chestBig;
		[SerializeField]
		private Sprite _chestCommon;

        [SerializeField]
        private Image _imageUpcommingChestType;
		[SerializeField]
		private ZUiProgressBarWidget _progressBar;
		[SerializeField]
		private Text _progressText;


        [SerializeField]
        private ZUiChestSlotWidget[] _slotWidgets;
        [SerializeField]
        private GameObject _content;

        [Header("Actions")]
        [SerializeField]
        private ZAspectAction _aspectAction;
        [SerializeField]
        private ZAction _putChestAction;

        private int _starsToNewChest;
    }
}
