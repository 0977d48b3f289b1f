using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups
{
	/// <summary>
	/// Asks a new player for a name. The ok button takes the typed name, trimmed, and closes the
	/// popup; a blank name leaves it open. enteredName holds the name once the popup has hidden.
	/// </summary>
	public class ZUiEnterNamePopupController : ZUiBaseWidget
	{
		[SerializeField]
		private InputField _nameInputField;
		[SerializeField]
		private ZButton _okButton;

		public string enteredName { get; private set; }

		protected override void DoInit()
		{
			_okButton.onClickEnd.AddListener(OnOkButtonClicked);
		}

		protected override void DoWillShow(object context)
		{
			enteredName = string.Empty;
			_nameInputField.text = string.Empty;
		}

		public void OnOkButtonClicked()
		{
			string name = (_nameInputField.text ?? string.Empty).Trim();
			if (name.Length == 0)
			{
				return;
			}

			enteredName = name;
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.enterNamePopup);
		}
	}
}
