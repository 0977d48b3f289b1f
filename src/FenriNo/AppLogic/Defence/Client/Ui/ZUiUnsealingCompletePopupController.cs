/*
 * Shows the sealed map passed as context in a popup, with close and OK both hiding it and opening
 * the defence screen if it is not already showing.
 */
namespace FenriNo.AppLogic.Defence.Client.Ui
{
	using UnityEngine;
	using FenriNo.AppLogic.Defence.Common.Settings;
	using FenriNo.Menu.Utils;
	using JalriNor.Global;
	using JalriNor.Skeleton;

	public class ZUiUnsealingCompletePopupController : ZUiBaseWidget
	{
		#region Inspector variables

		[SerializeField]
		private ZUiDefenceMapSealedWidget _mapSealedWidget;

		[SerializeField]
		private ZButton _closeButton;

		[SerializeField]
		private ZButton _okButton;
		#endregion

		#region ZUiBaseWidget overrides

		protected override void DoDidShow(object context)
		{
			// A context that is not sealed map settings becomes null, which hides the map widget.
			var mapSealed = context as ZDefenceMapSealedSettings;
			_mapSealedWidget.Init(mapSealed);
			_mapSealedWidget.isVisible = mapSealed != null;
			_mapSealedWidget.isInteractable = false;
			// Close and OK share one handler, so both dismiss the popup the same way.
			_closeButton.onClickEnd.AddListener(OnOkButtonClicked);
			_okButton.onClickEnd.AddListener(OnOkButtonClicked);
		}

		protected override void DoWillHide()
		{
			_closeButton.onClickEnd.RemoveListener(OnOkButtonClicked);
			_okButton.onClickEnd.RemoveListener(OnOkButtonClicked);
		}
		#endregion

		#region Handlers

		private static void OnOkButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.HidePopup("unsealing_complete_popup");

			// Avoids re-showing the defence screen when the popup opened over it.
			if (!ZNewGlob<ZUiManager>.instance.IsScreenShown("defence_screen"))
			{
				ZNewGlob<ZUiManager>.instance.ShowScreen("defence_screen");
			}
		}
		#endregion
	}
}
