/*
 * A drop slot on the defence screen for one unsealed map, bound to the slot data at _index. DoInit
 * spawns a pooled unsealed-map widget, and ApplySettings shows either the lock content or the
 * slot's map. While shown, the slot listens for unsealed-set and unsealed-unset events and patches
 * its slot data when their slotIndex matches. A drop builds a job chain that removes the map from
 * where it came from and, for slot-to-slot moves, may put this slot's old map into the source
 * slot. The chain then sets the dropped map here, and two jobs refresh the unsealed slots and the
 * unsealing slot.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// An inventory slot for one unsealed map, found by its index in the profile's inventory. A
	/// locked slot takes nothing. A map dropped here leaves the slot or the unsealing place it came
	/// from; the map that lay here goes to the slot the new one came from.
	/// </summary>
	public class ZUiDefenceMapSlotUnsealedWidget : ZUiDefenceMapSlotBaseWidget,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedSet>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedUnset>
	{
		/// <summary>
		/// _index is compared with slotIndex in incoming events and is sent as slotIndex in the set
		/// command for this slot.
		/// </summary>
		[SerializeField]
		private int _index;

		[SerializeField]
		private GameObject _mapParent;

		[SerializeField]
		private GameObject _lockedContent;

		[SerializeField]
		private GameObject _highlight;

		private ZUiDefenceMapUnsealedWidget _mapWidget;
		private bool _isHighlighed;

		protected ZProfileDataDefenceMapUnsealedSlot _slotData;

		public int index
		{
			get { return _index; }
		}

		public ZUiDefenceMapUnsealedWidget mapWidget
		{
			get { return _mapWidget; }
		}

		public bool isHighlighed
		{
			get { return _isHighlighed; }
			set
			{
				_isHighlighed = value;
				_highlight.SetActive(value);
			}
		}

		public void Init(ZProfileDataDefenceMapUnsealedSlot slotData)
		{
			_slotData = slotData;
			ApplySettings();
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSet message)
		{
			// Events for other slots are ignored, and so is every event that arrives before Init
			// has given this slot data.
			if (message.slotIndex == _index && _slotData != null)
			{
				_slotData.map = message.currentMap;
				ApplySettings();
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealedUnset message)
		{
			if (message.slotIndex == _index && _slotData != null)
			{
				_slotData.map = null;
				ApplySettings();
			}
		}

		public override bool CanSet(ZUiDefenceMapBaseWidget widget)
		{
			// A locked slot or a slot without data accepts nothing. Anything other than an
			// unsealed map with settings is refused as well.
			return isInteractable && _slotData != null && !_slotData.locked &&
			       widget is ZUiDefenceMapUnsealedWidget && widget.defenceMap != null;
		}

		public override ZIJob GetSetJob(ZUiDefenceMapBaseWidget widget)
		{
			var map = widget.defenceMap as ZDefenceMapUnsealedSettings;
			var jobs = new List<ZIJob>();

			// source is the unsealed slot the map came from, or null for any other slot.
			var source = widget.slot as ZUiDefenceMapSlotUnsealedWidget;
			// A map from the unsealing slot is only taken off it, and no command is queued for the
			// map this slot holds now.
			if (widget.slot is ZUiDefenceMapSlotUnsealingWidget)
			{
				jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(
					new ZProfileCmdDefenceMapUnsetFromUnsealing { map = map }));
			}
			else if (source != null)
			{
				jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedUnset>(
					new ZProfileCmdDefenceMapUnsealedUnset { slotIndex = source.index, unsealedMap = map }));
				// A base map is not moved: the slot it leaves gets a new one, and the dropped map replaces it.
				if (_slotData.map != null && _slotData.map.roomId?.value != ZNewGlob<ZDefenceManager>.instance.generalSettings.baseRoomId)
				{
					// For example, dragging map A from slot 2 onto slot 5, which holds B, queues:
					// unset A from slot 2, set B into slot 2, set A into slot 5. If B is the base
					// room's map, slot 2 only gets the unset.
					jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedSet>(
						new ZProfileCmdDefenceMapUnsealedSet { slotIndex = source.index, unsealedMap = _slotData.map }));
				}
			}

			// The dropped map is always set into this slot, and this command is queued after any
			// command for the source.
			jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedSet>(
				new ZProfileCmdDefenceMapUnsealedSet { slotIndex = _index, unsealedMap = map }));

			// Two refresh jobs follow the moves: one updates the unsealed slots and one updates
			// the unsealing slot, which covers both places a map can come from.
			return new ZJobSequenceUnbreakable(new ZJobSequenceBreakable(jobs), GetResetJob(),
				new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceUnsealingSlotUpdate()));
		}

		public override ZIJob GetResetJob()
		{
			return new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedSlotsUpdated>(new ZProfileCmdDefenceUnsealedSlotsUpdate());
		}

		protected override void DoInit()
		{
			var go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiDefenceMapUnsealedWidget>()
				.Spawn(Vector3.zero, Quaternion.identity, _mapParent.transform);
			_mapWidget = go.GetComponent<ZUiDefenceMapUnsealedWidget>();
			_mapWidget.slot = this;
			_mapWidget.isDraggingEnabled = true;

			var screen = ZNewGlob<ZUiManager>.instance.GetScreen("defence_screen").GetComponent<ZUiDefenceScreenController>();
			_mapWidget.draggableObject = screen.draggableUnsealedMapWidget.gameObject;
			_mapWidget.uiCamera = screen.uiCamera;
		}

		protected override void DoWillShow(object context)
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealedUnset>(this);
		}

		protected override void DoWillHide()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealedUnset>(this);
		}

		protected override void DoSetInteraction(bool value)
		{
			if (_mapWidget != null)
			{
				// A slot without a map never becomes interactable, even when interaction is
				// switched on.
				_mapWidget.isInteractable = value && _mapWidget.defenceMap != null;
			}
		}

		/// <summary>
		/// Shows the slot's map, or the lock of a locked slot.
		/// </summary>
		protected virtual void ApplySettings()
		{
			Init();
			// Missing slot data counts as locked, so a slot shown before Init shows the lock and
			// no map.
			bool isLocked = _slotData == null || _slotData.locked;
			_lockedContent.SetActive(isLocked);

			var map = isLocked ? null : _slotData.map;
			_mapWidget.Init(map);
			_mapWidget.isVisible = map != null;
			_mapWidget.isInteractable = map != null && isInteractable;
		}
	}
}
