/*
 * Controls the sword info popup opened from a leaderboard row. Setup writes the user-name
 * parameter and binds each orb slot widget to that user's orb values. Showing enables blur on the
 * lobby background frame, the current screen and the other open popups, and hiding disables it on
 * the same targets as they stand at hide time. The literal name "sword_info_popup" must match the
 * name used to show, hide and look up this popup.
 */
using UnityEngine;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;
using System.Linq;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Uro.Orb;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;

namespace FenriNo.AppLogic.Leaderboard.Client
{
    public class ZUiLeaderboardSwordInfoPopupController : ZUiBaseWidget
    {
		/* Properties
		-------------------------------------*/
		[SerializeField] private ZLocalizationParams _nameParams;
		[SerializeField] private ZUiOrbSlotWidget[] _widgets;
		/* Methods (protected)
		-------------------------------------*/			
		protected override void DoWillShow(object context)
        {
			ZNewGlob<ZBlurManager>.instance.EnableBlur(
					ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZNewGlob<ZBlurManager>.instance.EnableBlur(
					ZNewGlob<ZUiManager>.instance.shownScreen);
			// Open popups are filtered by name so this popup itself is left unblurred.
			ZNewGlob<ZBlurManager>.instance.EnableBlur(
					ZNewGlob<ZUiManager>.instance.shownPopups.Where(x => x.uiName != "sword_info_popup"));
        }

        protected override void DoDidHide()
        {
			ZNewGlob<ZBlurManager>.instance.DisableBlur(
					ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			ZNewGlob<ZBlurManager>.instance.DisableBlur(
					ZNewGlob<ZUiManager>.instance.shownScreen);
			ZNewGlob<ZBlurManager>.instance.DisableBlur(
					ZNewGlob<ZUiManager>.instance.shownPopups.Where(x => x.uiName != "sword_info_popup"));
        }

		/* Methods (public)
		-------------------------------------*/
		public void Setup(ZLeaderboardUserInfo userInfo)
		{
			if(_nameParams != null)
			{
				_nameParams.SetValue("user_name", userInfo != null ? userInfo.userName : "-");
			}

			for(int i = 0; i < _widgets.Length; i++)
			{
				ZUiOrbSlotWidget widget = _widgets[i];				
				// A slot whose index is past the end of the user's orb list, or any slot when the
				// user or list is null, gets orb value 0. For example, with 2 orbs and 3 widgets
				// the third slot shows 0. Every slot is bound unlocked.
				widget.Bind(new ZProfileDataOrbSlot()
				{
					orbValue = (userInfo != null && userInfo.orbs != null && userInfo.orbs.Count > i) ? userInfo.orbs[i] : 0,
					id = widget.slotId,
					locked = false
				}, true);
			}				
		}
		public void OnCloseButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.TryHidePopup("sword_info_popup");
		}
	}
}
