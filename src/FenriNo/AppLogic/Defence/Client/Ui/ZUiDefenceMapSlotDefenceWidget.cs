using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Common.Utils;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// One of the two slots whose maps guard the dungeon's rooms. Without a map of its own the
	/// slot holds the base map, which is shown apart and cannot be dragged away.
	/// </summary>
	public class ZUiDefenceMapSlotDefenceWidget : ZUiDefenceMapSlotUnsealedWidget
	{
		[SerializeField]
		private GameObject _baseMapParent;

		private ZUiDefenceMapUnsealedWidget _baseMapWidget;

		public ZUiDefenceMapUnsealedWidget baseMapWidget
		{
			get
			{
				if (_baseMapWidget == null)
				{
					var go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiDefenceMapUnsealedWidget>()
						.Spawn(Vector3.zero, Quaternion.identity, _baseMapParent.transform);
					_baseMapWidget = go.GetComponent<ZUiDefenceMapUnsealedWidget>();
					_baseMapWidget.isDraggingEnabled = false;
					_baseMapWidget.slot = this;
				}

				return _baseMapWidget;
			}
		}

		protected override void ApplySettings()
		{
			base.ApplySettings();

			var map = _slotData != null && !_slotData.locked ? _slotData.map : null;
			bool isBaseMap = map != null && map.roomId != null &&
			                 map.roomId.value == ZNewGlob<ZDefenceManager>.instance.generalSettings.baseRoomId;

			mapWidget.isVisible = map != null && !isBaseMap;
			mapWidget.isInteractable = mapWidget.isVisible && isInteractable;

			baseMapWidget.Init(isBaseMap ? map : null);
			baseMapWidget.isVisible = isBaseMap;
			baseMapWidget.isInteractable = isBaseMap && isInteractable;
		}
	}
}
