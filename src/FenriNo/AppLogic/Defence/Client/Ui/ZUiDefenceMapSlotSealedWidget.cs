/*
 * A drop slot on the defence screen for sealed maps of the configured rarities. DoInit spawns one
 * pooled sealed-map widget, which shows the first map of the list, and the count text shows the
 * list's size. While shown, the slot listens for sealed-maps-updated events and keeps only the
 * maps of its rarities. A drop returns a job sequence: profile commands that take the map off the
 * unsealing slot and put it back among the sealed maps, then a reset job that sends the
 * sealed-maps update command.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// The pile of sealed maps of some rarities: the top map can be dragged away (to be unsealed),
	/// the count tells how many lie there. A sealed map taken back from the unsealing slot returns
	/// to the pile of its rarity.
	/// </summary>
	public class ZUiDefenceMapSlotSealedWidget : ZUiDefenceMapSlotBaseWidget,
		ZIEventHandler<ZProfileEventDefenceMapsSealedUpdated>
	{
		/// <summary>
		/// HasRarity, CanSet and the event filter all test against this list.
		/// </summary>
		[SerializeField]
		private List<int> _rarities;

		[SerializeField]
		private GameObject _mapParent;

		[SerializeField]
		private Text _countText;

		private ZUiDefenceMapSealedWidget _mapWidget;
		private List<ZDefenceMapSealedSettings> _maps = new List<ZDefenceMapSealedSettings>();

		public int mapsCount
		{
			get { return _maps.Count; }
		}

		public bool HasRarity(int rarity)
		{
			return _rarities.Contains(rarity);
		}

		public void Init(List<ZDefenceMapSealedSettings> maps)
		{
			// A null list becomes an empty pile: the count shows 0 and the map widget is hidden.
			_maps = maps ?? new List<ZDefenceMapSealedSettings>();
			ApplySettings();
		}

		public void Handle(ZProfileEventDefenceMapsSealedUpdated message)
		{
			// The event carries every sealed map, and only maps of this pile's rarities are kept.
			// With rarities [1, 2] and maps of rarity 1, 3 and 2, the first and third are kept.
			Init(message.maps.Where(x => HasRarity(x.rarity)).ToList());
		}

		public override bool CanSet(ZUiDefenceMapBaseWidget widget)
		{
			// Accepts only a sealed-map widget whose map has one of this pile's rarities, and only
			// while the pile is interactable.
			return isInteractable && widget is ZUiDefenceMapSealedWidget && widget.defenceMap != null &&
			       HasRarity(widget.defenceMap.rarity);
		}

		/// <summary>
		/// A map from the unsealing slot leaves it and goes back to the sealed maps; the pile is
		/// refreshed whatever happens.
		/// </summary>
		public override ZIJob GetSetJob(ZUiDefenceMapBaseWidget widget)
		{
			var jobs = new List<ZIJob>();
			// From any other slot no profile command is queued, so the drop only runs the reset
			// job.
			if (widget.slot is ZUiDefenceMapSlotUnsealingWidget)
			{
				jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(
					new ZProfileCmdDefenceMapUnsetFromUnsealing { map = widget.defenceMap }));
				jobs.Add(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(
					new ZProfileCmdDefenceMapSealedSet { map = widget.defenceMap as ZDefenceMapSealedSettings }));
			}

			// The inner sequence keeps the two commands in order: the unset from unsealing comes
			// first, then the set among sealed maps.
			return new ZJobSequenceUnbreakable(new ZJobSequenceBreakable(jobs), GetResetJob());
		}

		public override ZIJob GetResetJob()
		{
			return new ZJobDefenceDataUpdate<ZProfileEventDefenceMapsSealedUpdated>(new ZProfileCmdDefenceMapsSealedUpdate());
		}

		protected override void DoInit()
		{
			// The pooled widget is parented under _mapParent and points back to this slot. It
			// drags with the defence screen's draggable sealed-map object and UI camera.
			var go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiDefenceMapSealedWidget>()
				.Spawn(Vector3.zero, Quaternion.identity, _mapParent.transform);
			_mapWidget = go.GetComponent<ZUiDefenceMapSealedWidget>();
			_mapWidget.slot = this;
			_mapWidget.isDraggingEnabled = true;

			var screen = ZNewGlob<ZUiManager>.instance.GetScreen("defence_screen").GetComponent<ZUiDefenceScreenController>();
			_mapWidget.draggableObject = screen.draggableSealedMapWidget.gameObject;
			_mapWidget.uiCamera = screen.uiCamera;
		}

		protected override void DoWillShow(object context)
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapsSealedUpdated>(this);
		}

		protected override void DoWillHide()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapsSealedUpdated>(this);
		}

		protected override void DoSetInteraction(bool value)
		{
			if (_mapWidget != null)
			{
				_mapWidget.isInteractable = value;
			}
		}

		private void ApplySettings()
		{
			// The base widget's parameterless Init runs before _mapWidget is used below.
			Init();
			_countText.text = _maps.Count.ToString();

			// The first map of the list is the one shown and dragged. An empty list hides the
			// widget and makes it non-interactable.
			var top = _maps.FirstOrDefault();
			_mapWidget.Init(top);
			_mapWidget.isVisible = top != null;
			_mapWidget.isInteractable = top != null && isInteractable;
		}
	}
}
