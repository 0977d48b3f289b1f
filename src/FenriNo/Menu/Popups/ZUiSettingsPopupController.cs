using FenriNo.AppLogic.Help.Client;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Menu.Popups
{
	/// <summary>
	/// The popup of the lobby's help button: its help buttons each show the help popup with their
	/// text, and its close hides it.
	/// </summary>
	public class ZUiSettingsPopupController : ZUiBaseWidget
	{
		[SerializeField]
		private ZUiButtonHelp[] _helpButtons;

		public void OnCloseButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.TryHidePopup("settings_popup");
		}
	}
}
