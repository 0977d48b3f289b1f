using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Mission.Client;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Screens
{
	/// <summary>
	/// The missions button of the lobby: it opens the missions popup and shows how many missions
	/// wait for their reward to be claimed.
	/// </summary>
	public class ZUiMissionLobbyWidget : ZUiInteractableWidget, ZIUpdatable
	{
		[SerializeField]
		private ZButton _missionsButton;
		[SerializeField]
		private GameObject _badge;
		[SerializeField]
		private Text _badgeText;

		protected override void DoInit()
		{
			_missionsButton.onClickEnd.AddListener(OnMissionsButtonClicked);
		}

		protected override void DoSetInteraction(bool value)
		{
			_missionsButton.interactable = value;
		}

		public void UpdateState()
		{
			ZProfileDataMissions missions = ZNewGlob<ZMissionManager>.instance.profileData;
			int completed = missions == null ? 0 : missions.activeMissions.Values.Count(x => x != null && x.current >= x.target);

			_badge.SetActive(completed > 0);
			_badgeText.text = completed.ToString();
		}

		public void OnMissionsButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowPopup("missions_popup");
		}
	}
}
