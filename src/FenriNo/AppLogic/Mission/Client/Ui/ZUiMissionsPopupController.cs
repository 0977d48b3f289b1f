using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Mission.Client.Ui
{
	/// <summary>
	/// The player's active missions, one widget each in the profile's order. While shown it follows
	/// the profile through the mission manager: progress, completed missions and new ones redraw the list.
	/// </summary>
	public class ZUiMissionsPopupController : ZUiInteractableWidget
	{
		public const string missionsPopup = "missions_popup";

		[SerializeField]
		private Transform _content;
		[SerializeField]
		private ZButton _closeButton;

		private readonly List<ZUiMissionWidget> _widgets = new List<ZUiMissionWidget>();

		protected override void DoInit()
		{
			_closeButton.onClickEnd.AddListener(OnCloseButtonClicked);
		}

		protected override void DoWillShow(object context)
		{
			UpdateWidgets();
		}

		protected override void DoDidShow(object context)
		{
			ZNewGlob<ZMissionManager>.instance.updated += UpdateWidgets;
		}

		protected override void DoWillHide()
		{
			ZNewGlob<ZMissionManager>.instance.updated -= UpdateWidgets;
		}

		protected override void DoSetInteraction(bool value)
		{
			_closeButton.interactable = value;
			_widgets.ForEach(x => x.isInteractable = value);
		}

		/// <summary>
		/// The widget of the mission at that place in the list.
		/// </summary>
		public ZUiMissionWidget GetWidget(int index)
		{
			return _widgets[index];
		}

		public IEnumerable<ZUiMissionWidget> GetWidgets()
		{
			return _widgets.ToArray();
		}

		public void OnCloseButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.TryHidePopup(missionsPopup);
		}

		/// <summary>
		/// One widget per active mission, taken from the widget pool and given back when the list
		/// shrinks.
		/// </summary>
		private void UpdateWidgets()
		{
			ZMissionManager missions = ZNewGlob<ZMissionManager>.instance;
			List<string> ids = missions.GetActiveMissionsIds();

			while (_widgets.Count > ids.Count)
			{
				ZUiMissionWidget last = _widgets[_widgets.Count - 1];
				_widgets.RemoveAt(_widgets.Count - 1);
				ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiMissionWidget>().Despawn(last.gameObject);
			}

			while (_widgets.Count < ids.Count)
			{
				GameObject go = ZNewGlob<ZPoolContainer>.instance.GetPool<ZUiMissionWidget>().Spawn(Vector3.zero, Quaternion.identity, _content);
				go.name = "mission_" + _widgets.Count;
				_widgets.Add(go.GetComponent<ZUiMissionWidget>());
			}

			for (int i = 0; i < ids.Count; i++)
			{
				ZUiMissionWidget widget = _widgets[i];
				widget.isInteractable = isInteractable;
				widget.Setup(ids[i], missions.GetMissionSettings(ids[i]), missions.profileData.activeMissions[ids[i]]);
			}
		}
	}
}
