/*
 * Shows one leaderboard row. Setup stores position, limit, user and current-user flag, then
 * ApplySettings writes them into whichever text fields and highlight are assigned, using "-" when
 * the user is null. The details button gets the sword info popup controller, passes it the stored
 * user through Setup and only then shows it, so the content is filled before the popup appears.
 */
using FenriNo.Menu.Widgets;
using FenriNo.Menu.Utils;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Skeleton;
using JalriNor.Global;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;

namespace FenriNo.AppLogic.Leaderboard.Client
{
	public class ZUiLeaderboardUserInfoWidget : ZUiInteractableWidget
    {
        /* Properties
		-------------------------------------*/
		[SerializeField] private GameObject _currentUserHighlight;
		[SerializeField] private Text _positionText;
		[SerializeField] private Text _levelText;
		[SerializeField] private Text _nameText;		
		[SerializeField] private Text _powerText;
		[SerializeField] private ZButton _detailsButton;
		private int _position;
		private int _limit;
		private ZLeaderboardUserInfo _userInfo;
		private bool _isCurrentUser;
		/* Methods (protected)
		-------------------------------------*/
		protected override void DoSetInteraction(bool value)
        {
			// Interaction changes affect only the details button.
			_detailsButton.interactable = value;
		}

		/* Methods (public)
		-------------------------------------*/
		public void Setup(int position, int limit, ZLeaderboardUserInfo userInfo, bool isCurrentUser)
        {
			_position = position;
			_limit = limit;
			_userInfo = userInfo;
			_isCurrentUser = isCurrentUser;
			ApplySettings();
        }
		public void OnDetailsButtonClicked()
        {		
			var popup = ZUiWidgetsUtility.GetPopupController<ZUiLeaderboardSwordInfoPopupController>("sword_info_popup");
			popup.Setup(_userInfo);
			ZNewGlob<ZUiManager>.instance.ShowPopup("sword_info_popup");			
		}

		/* Methods (private)
		-------------------------------------*/
		private void ApplySettings()
        {
			// Every view reference is optional and skipped when unassigned, so a row prefab may
			// leave any of them out.
			if(_currentUserHighlight != null)
            {
				_currentUserHighlight.SetActive(_isCurrentUser);
            }

			if(_positionText != null)
            {
				// Positions outside 1 to limit are shown as beyond the limit. With limit 100,
				// position 0 or 150 shows ">100.", while position 7 shows "7.".
				_positionText.text = (_position > _limit || _position <= 0) ? string.Format(">{0}.", _limit) : string.Format("{0}.", _position);
            }

			if(_levelText != null)
            {
				_levelText.text = _userInfo != null ? _userInfo.userLevel.GetString() : "-";
            }

			if(_nameText != null)
            {
				_nameText.text = _userInfo != null ? _userInfo.userName : "-";
            }

			if(_powerText != null)
            {
				_powerText.text = _userInfo != null ? _userInfo.power.GetString() : "-";
            }
        }
    }
}
