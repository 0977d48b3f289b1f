/*
 * Drives the defence workshop screen. On show it fills the sealed, unsealed, defence and unsealing
 * slot widgets from the defence manager's profile data, subscribes click and animation handlers,
 * restores the highlight and room preview for the room preview manager's current map, and swaps
 * the lobby audio for the workshop track. Clicking an unsealed map highlights it and builds its
 * room preview in a coroutine that keeps a loading view up for at least half a second. Everything
 * subscribed in DoWillShow and DoDidShow is unsubscribed in DoWillHide, so each show must be
 * paired with a hide or handlers run twice. The preview manager's currentMap outlives this screen
 * and is reset only by the back button and logout.
 */
namespace FenriNo.AppLogic.Defence.Client.Ui
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using FenriNo.AppLogic.Defence.Common.Profile;
	using FenriNo.AppLogic.Defence.Common.Settings;
	using FenriNo.Common.Jobs;
	using FenriNo.Common.Managers;
	using FenriNo.Common.Messaging;
	using FenriNo.Common.Utils;
	using FenriNo.Gameplay.Job;
	using FenriNo.Gameplay.Logic.Manager;
	using FenriNo.Menu.Effects;
	using FenriNo.Menu.Utils;
	using FenriNo.Menu.Widgets;
	using FenriNo.Skeleton.Events;
	using FenriNo.Skeleton.Messages;
	using JalriNor.Global;
	using JalriNor.Logic;
	using JalriNor.Logic.Actions;
	using JalriNor.Skeleton;

	public class ZUiDefenceScreenController : ZUiInteractableWidget, ZIEventHandler<ZProfileEventDefenceMapDestroyed>, ZIMessageHandler<ZProfileEventDefenceMapDestroyed>
	{
		/// <summary>
		/// Shortest time in seconds that the room-building content stays visible in CoBuildRoom,
		/// even when the preview is ready sooner.
		/// </summary>
		private const float _minBuildTime = 0.5f;

		#region Inspector variables

		[SerializeField]
		private Camera _uiCamera;

		[SerializeField]
		private GameObject _draggableSealedMapParent;

		[SerializeField]
		private GameObject _draggableUnsealedMapParent;

#pragma warning disable 0649
		/// <summary>
		/// Not serialized; set only by the lazy getter below, which spawns it from the pool on
		/// first use.
		/// </summary>
		private ZUiDefenceMapSealedWidget _draggableSealedMapWidget;

		private ZUiDefenceMapUnsealedWidget _draggableUnsealedMapWidget;
#pragma warning restore 0649

		[SerializeField]
		private ZButton _backButton;

		[SerializeField]
		private ZButton _testButton;

		[SerializeField]
		private GameObject _activeRoomContent;

		[SerializeField]
		private GameObject _roomBuildingContent;

		[SerializeField]
		private List<ZUiDefenceMapSlotDefenceWidget> _slotDefenceWidgets;

		[SerializeField]
		private ZUiDefenceMapSlotSealedWidget[] _slotSealedWidgets;

		[SerializeField]
		private List<ZUiDefenceMapSlotUnsealedWidget> _slotUnsealedWidgets;

		[SerializeField]
		private ZUiDefenceMapSlotUnsealingWidget _slotUnsealingWidget;

		[SerializeField]
		private ZUiDefenceMapBucketWidget _bucketWidget;

		[Space]
		[Header("Actions")]
		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _waitBuildRoomAction;
		#endregion

		#region Properties

		public Camera uiCamera => _uiCamera;

		public ZButton backButton => _backButton;

		public ZButton testButton => _testButton;

		public ZUiDefenceMapSealedWidget draggableSealedMapWidget
		{
			get
			{
				// True when the field is null, because ?. yields null and null != false. It is
				// also true when Equals(null) reports true, which a destroyed Unity component
				// does, so a destroyed instance is replaced by a fresh pooled one.
				if (_draggableSealedMapWidget?.Equals(null) != false)
				{
					// The spawned copy starts hidden, non-interactive and not draggable, so
					// callers must enable whatever they need.
					var instance = ZPoolContainer.instance.GetPool<ZUiDefenceMapSealedWidget>().Spawn(Vector3.zero, Quaternion.identity, _draggableSealedMapParent.transform);
					_draggableSealedMapWidget = instance.GetComponent<ZUiDefenceMapSealedWidget>();
					_draggableSealedMapWidget.isDraggingEnabled = false;
					_draggableSealedMapWidget.isInteractable = false;
					_draggableSealedMapWidget.isVisible = false;
				}

				return _draggableSealedMapWidget;
			}
		}

		public ZUiDefenceMapUnsealedWidget draggableUnsealedMapWidget
		{
			get
			{
				// Same null-or-destroyed check as the sealed getter, spawning under the unsealed
				// drag parent instead.
				if (_draggableUnsealedMapWidget?.Equals(null) != false)
				{
					var instance = ZPoolContainer.instance.GetPool<ZUiDefenceMapUnsealedWidget>().Spawn(Vector3.zero, Quaternion.identity, _draggableUnsealedMapParent.transform);
					_draggableUnsealedMapWidget = instance.GetComponent<ZUiDefenceMapUnsealedWidget>();
					_draggableUnsealedMapWidget.isDraggingEnabled = false;
					_draggableUnsealedMapWidget.isInteractable = false;
					_draggableUnsealedMapWidget.isVisible = false;
				}

				return _draggableUnsealedMapWidget;
			}
		}

		public ZUiDefenceMapSlotUnsealingWidget unsealingWidget => _slotUnsealingWidget;

		public ZUiDefenceMapBucketWidget bucketWidget => _bucketWidget;
		#endregion

		#region ZUiInteractableWidget overrides

		protected override void DoWillShow(object context)
		{
			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

			foreach (var slotSealedWidget in _slotSealedWidgets)
			{
				// Each sealed slot receives only the sealed maps whose rarity it accepts, so a map
				// whose rarity no slot accepts is shown nowhere.
				slotSealedWidget.Init(ZNewGlob<ZDefenceManager>.instance.profileData.sealedMaps.Where(x => slotSealedWidget.HasRarity(x.rarity)).ToList());
			}

			foreach (var slotUnsealedWidget in _slotUnsealedWidgets)
			{
				slotUnsealedWidget.Init(ZNewGlob<ZDefenceManager>.instance.profileData.inventory.Find(x => x.index == slotUnsealedWidget.index));
				// Handlers are added with += on every show, so DoWillHide must remove them or
				// clicks fire the handler more than once.
				slotUnsealedWidget.mapWidget.onClick += OnUnsealedMapClick;
			}

			foreach (var slotDefence in _slotDefenceWidgets)
			{
				slotDefence.Init(ZNewGlob<ZDefenceManager>.instance.profileData.inventory.Find(x => x.index == slotDefence.index));
				slotDefence.mapWidget.onClick += OnUnsealedMapClick;
				// Both the map and the base map of a defence slot route to the same click handler.
				// Highlights are cleared first and restored below only for the current map.
				slotDefence.baseMapWidget.onClick += OnUnsealedMapClick;
				slotDefence.mapWidget.isHighlighted = false;
				slotDefence.baseMapWidget.isHighlighted = false;
			}

			_slotUnsealingWidget.unsealedMapWidget.onClick += OnUnsealedMapClick;
			_slotUnsealingWidget.unsealingAnimationBegin += OnUnsealingAnimationBegin;
			_slotUnsealingWidget.unsealingAnimationEnd += OnUnsealingAnimationEnd;

			var unsealingCompleteds = ZNewGlob<ZDefenceManager>.instance.eventHolder.Get<ZProfileEventDefenceUnsealingCompleted>();
			// A completed unsealing that is still pending is shown from its first event as an
			// unsealing still in progress, with isExecuting true and no unsealed map. DoDidShow
			// then applies that same first event and removes it.
			if (unsealingCompleteds.Count > 0)
			{
				var unsealingCompleted = unsealingCompleteds[0];
				var unsealing = new ZProfileDataDefenceUnsealing
				{
					isExecuting = true,
					unsealingMap = unsealingCompleted.mapSealed,
					unsealedMap = null,
					reduceList = unsealingCompleted.reduceList,
					startTime = unsealingCompleted.startTime
				};
				_slotUnsealingWidget.Init(unsealing, false);
			}
			else
			{
				_slotUnsealingWidget.Init(ZNewGlob<ZDefenceManager>.instance.profileData.unsealing, false);
			}

			// The current map survives hiding this screen, so reopening restores its highlight in
			// whichever slot shows it and rebuilds its preview.
			var currentMap = ZNewGlob<ZRoomPreviewManager>.instance.currentMap;
			if (currentMap != null)
			{
				var slotUnsealedWidget = _slotUnsealedWidgets.Find(x => x.mapWidget.defenceMap == currentMap);
				if (slotUnsealedWidget != null)
				{
					slotUnsealedWidget.mapWidget.isHighlighted = true;
				}

				if (_slotUnsealingWidget.unsealedMapWidget.defenceMap == currentMap)
				{
					_slotUnsealingWidget.unsealedMapWidget.isHighlighted = true;
				}

				var slotDefenceWidget = _slotDefenceWidgets.Find(x => x.mapWidget.defenceMap == currentMap);
				if (slotDefenceWidget != null)
				{
					slotDefenceWidget.mapWidget.isHighlighted = true;
				}

				// The coroutine runs on the preview manager rather than on this widget, and it
				// skips the loading view and minimum time that CoBuildRoom adds.
				ZNewGlob<ZRoomPreviewManager>.instance.StartCoroutine(ZNewGlob<ZRoomPreviewManager>.instance.Set(currentMap));
			}

			ZNewGlob<ZSfxManager>.instance.Stop("lobby_fireplace");
			ZNewGlob<ZSfxManager>.instance.Stop("lobby_background");
			ZNewGlob<ZSfxManager>.instance.Play("workshop_background", true, 1f, 0f);
		}

		protected override void DoDidShow(object context)
		{
			// Registered here and unregistered in both DoWillHide and OnLogout.
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapDestroyed>(this);

			_backButton.onClickEnd.AddListener(OnBackButtonClicked);
			_testButton.onClickEnd.AddListener(OnTestButtonClicked);

			var unsealingCompleteds = ZNewGlob<ZDefenceManager>.instance.eventHolder.Get<ZProfileEventDefenceUnsealingCompleted>();
			if (unsealingCompleteds.Count > 0)
			{
				var unsealingCompleted = unsealingCompleteds[0];
				// Applies the same first event that DoWillShow used to seed the unsealing widget,
				// then removes it so the next show falls back to profileData.unsealing.
				_slotUnsealingWidget.ApplyEvent(unsealingCompleted);
				ZNewGlob<ZDefenceManager>.instance.eventHolder.Remove(unsealingCompleted);
			}

			this.SendEvent("defense_screen_opened");
		}

		protected override void DoInit()
		{
			this.SubscribeEvent("logout", OnLogout);
		}

		protected override void DoWillHide()
		{
			// Drops the built preview but keeps currentMap, which lets the next DoWillShow rebuild
			// it.
			ZNewGlob<ZRoomPreviewManager>.instance.Clear();

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapDestroyed>(this);

			foreach (ZUiDefenceMapSlotUnsealedWidget slotWidget in _slotUnsealedWidgets)
			{
				slotWidget.mapWidget.onClick -= OnUnsealedMapClick;
				slotWidget.isHighlighed = false;
				slotWidget.mapWidget.isHighlighted = false;
			}

			foreach (ZUiDefenceMapSlotDefenceWidget slotDefenceWidget in _slotDefenceWidgets)
			{
				slotDefenceWidget.mapWidget.onClick -= OnUnsealedMapClick;
				slotDefenceWidget.baseMapWidget.onClick -= OnUnsealedMapClick;
				slotDefenceWidget.isHighlighed = false;
				slotDefenceWidget.mapWidget.isHighlighted = false;
				slotDefenceWidget.baseMapWidget.isHighlighted = false;
			}

			_slotUnsealingWidget.unsealedMapWidget.onClick -= OnUnsealedMapClick;
			_slotUnsealingWidget.unsealingAnimationBegin -= OnUnsealingAnimationBegin;
			_slotUnsealingWidget.unsealingAnimationEnd -= OnUnsealingAnimationEnd;
			_slotUnsealingWidget.unsealedMapWidget.isHighlighted = false;
			_slotUnsealingWidget.sealedMapWidget.isHighlighted = false;

			_backButton.onClickEnd.RemoveListener(OnBackButtonClicked);
			_testButton.onClickEnd.RemoveListener(OnTestButtonClicked);
		}

		protected override void DoDidHide()
		{
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
		}
		#endregion

		#region Public methods

		public IEnumerable<ZUiDefenceMapSlotUnsealedWidget> GetUnsealedSlotWidgets()
		{
			// Returns the inspector list itself, not a copy.
			return _slotUnsealedWidgets;
		}

		public ZUiDefenceMapSlotUnsealedWidget GetUnsealedSlotWidget(int index)
		{
			// Returns null when no slot has that index.
			return _slotUnsealedWidgets.Find(x => x.index == index);
		}

		public IEnumerable<ZUiDefenceMapSlotSealedWidget> GetSealedSlotWidgets()
		{
			return _slotSealedWidgets;
		}

		public IEnumerable<ZUiDefenceMapSlotDefenceWidget> GetDefenceSlotWidgets()
		{
			return _slotDefenceWidgets;
		}

		public void Handle(ZProfileEventDefenceMapDestroyed message)
		{
			// Only unsealed map settings can match the preview, compared by id. Other map types
			// and a null currentMap leave the preview untouched.
			var targetMapSettings = message.map as ZDefenceMapUnsealedSettings;
			if (targetMapSettings != null && ZNewGlob<ZRoomPreviewManager>.instance.currentMap?.id == targetMapSettings.id)
			{
				ZNewGlob<ZRoomPreviewManager>.instance.Clear();
			}
		}
		#endregion

		#region Handlers

		private static void OnBackButtonClicked()
		{
			ZNewGlob<ZSfxManager>.instance.Stop("workshop_background");
			ZNewGlob<ZSfxManager>.instance.Play("lobby_background", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0f);
			ZNewGlob<ZSfxManager>.instance.Play("lobby_fireplace", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0f);

			// Clearing currentMap means the next DoWillShow restores no highlight and builds no
			// preview.
			ZNewGlob<ZRoomPreviewManager>.instance.currentMap = null;
			ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
		}

		private static void OnTestButtonClicked()
		{
			var map = ZNewGlob<ZRoomPreviewManager>.instance.currentMap;
			// Does nothing until some map has been previewed, so the test button needs a prior map
			// click or a restored current map.
			if (map != null)
			{
				ZNewGlob<ZSfxManager>.instance.Stop("workshop_background");
				new ZJobGameStart(ZGameplayModeFactory.instance.Create(
						ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.id,
						ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.user.name,
						ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.progress.level,
						ZNewGlob<FenriNo.AppLogic.Ritual.Client.ZRitualManager>.instance.profileData,
						ZNewGlob<FenriNo.AppLogic.Dungeon.Client.ZDungeonManager>.instance.profileDataDungeon.objectsGrades,
						map
					), 0)
					.Schedule();
			}
		}

		private void OnLogout(ZEventContext eventContext)
		{
			// Unregisters directly, because logout may happen while the screen is shown and
			// DoWillHide would not run.
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapDestroyed>(this);

			ZNewGlob<ZRoomPreviewManager>.instance.Clear();
			ZNewGlob<ZRoomPreviewManager>.instance.currentMap = null;
		}

		private void OnUnsealingAnimationBegin(ZUiDefenceMapBaseWidget obj)
		{
			// Locks every control on the screen so nothing can change the slots or leave while the
			// unsealing animation plays.
			backButton.interactable = false;
			testButton.interactable = false;
			unsealingWidget.isInteractable = false;
			bucketWidget.isInteractable = false;
			Array.ForEach(_slotDefenceWidgets.ToArray(), slot => slot.isInteractable = false);
			Array.ForEach(_slotUnsealedWidgets.ToArray(), slot => slot.isInteractable = false);
			Array.ForEach(_slotSealedWidgets.ToArray(), slot => slot.isInteractable = false);
		}

		private void OnUnsealingAnimationEnd(ZUiDefenceMapBaseWidget obj)
		{
			backButton.interactable = true;
			testButton.interactable = true;
			unsealingWidget.isInteractable = true;
			bucketWidget.isInteractable = true;
			Array.ForEach(_slotDefenceWidgets.ToArray(), slot => slot.isInteractable = true);
			Array.ForEach(_slotUnsealedWidgets.ToArray(), slot => slot.isInteractable = true);
			Array.ForEach(_slotSealedWidgets.ToArray(), slot => slot.isInteractable = true);
			// After unlocking, the animated widget is handled as if clicked, so a newly unsealed
			// map becomes highlighted and its room is built.
			OnUnsealedMapClick(obj);
		}

		private void OnUnsealedMapClick(ZUiDefenceMapBaseWidget mapWidget)
		{
			// Clicks on anything other than an unsealed map widget are ignored.
			var unsealedMapWidget = mapWidget as ZUiDefenceMapUnsealedWidget;
			if (unsealedMapWidget != null)
			{
				// Finds the single currently highlighted widget, checking unsealed slots first,
				// then the unsealing slot, then defence slots.
				var highlightedSlotUnsealedWidget = _slotUnsealedWidgets.Find(x => x.mapWidget != null && x.mapWidget.isHighlighted);
				var highlightedWidget = highlightedSlotUnsealedWidget != null ? highlightedSlotUnsealedWidget.mapWidget : null;
				if (highlightedWidget == null)
				{
					highlightedWidget = _slotUnsealingWidget.unsealedMapWidget.isHighlighted ? _slotUnsealingWidget.unsealedMapWidget : null;
				}
				if (highlightedWidget == null)
				{
					// The && binds tighter than ||, so a slot matches when its mapWidget is
					// non-null and highlighted, or when its baseMapWidget is highlighted.
					var slotDefenceWidget = _slotDefenceWidgets.Find(x => x.mapWidget != null && x.mapWidget.isHighlighted || x.baseMapWidget.isHighlighted);
					if (slotDefenceWidget != null)
					{
						// A visible map widget wins over the base map widget of the same slot.
						highlightedWidget = slotDefenceWidget.mapWidget.isVisible ? slotDefenceWidget.mapWidget : slotDefenceWidget.baseMapWidget;
					}
				}

				// Clicking the already highlighted widget does nothing, so the same room is not
				// rebuilt.
				if (highlightedWidget != unsealedMapWidget)
				{
					// Clears every highlight before setting the new one, keeping at most one
					// highlighted map across all slots.
					Array.ForEach(_slotDefenceWidgets.ToArray(), x =>
					{
						x.mapWidget.isHighlighted = false;
						x.baseMapWidget.isHighlighted = false;
					});
					Array.ForEach(_slotUnsealedWidgets.ToArray(), x => x.mapWidget.isHighlighted = false);
					_slotUnsealingWidget.unsealedMapWidget.isHighlighted = false;

					unsealedMapWidget.isHighlighted = true;

					if (unsealedMapWidget.defenceMap is ZDefenceMapUnsealedSettings unsealedMapSettings)
					{
						// Only a map whose settings are ZDefenceMapUnsealedSettings triggers a
						// room build; any other map is highlighted without a preview.
						StartCoroutine(CoBuildRoom(unsealedMapSettings));
					}
				}
			}
		}
		#endregion

		#region Helpers

		private IEnumerator CoBuildRoom(ZDefenceMapUnsealedSettings mapUnsealed)
		{
			// The whole screen stays non-interactive until the build finishes, so no second build
			// can start meanwhile.
			isInteractable = false;

			_activeRoomContent.SetActive(false);
			_roomBuildingContent.SetActive(true);

			var playingAction = _aspectAction.PlayAction(_waitBuildRoomAction);
			// Real time is measured, so the elapsed figure does not depend on Time.timeScale.
			var startTime = Time.realtimeSinceStartup;
			yield return ZNewGlob<ZRoomPreviewManager>.instance.Set(mapUnsealed);
			var elapsedTime = Time.realtimeSinceStartup - startTime;
			var requiredBuildTime = _minBuildTime;
			// For example, a build that takes 0.2 s gets a further 0.3 s wait, while a build that
			// takes 0.8 s gets none.
			if (elapsedTime < requiredBuildTime)
			{
				yield return new WaitForSeconds(requiredBuildTime - elapsedTime);
			}

			// Ends the waiting animation started above before the room content is shown again.
			playingAction.TryEnd();
			_roomBuildingContent.SetActive(false);
			_activeRoomContent.SetActive(true);

			isInteractable = true;
		}
		#endregion
	}
}
