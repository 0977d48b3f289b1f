using FenriNo.Menu.Utils;
using JalriNor.Logic.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The safe with the gold and xp of the game. It stays shut until Open; a failed game shows an
	/// empty safe.
	/// </summary>
	public class ZUiResultSafeWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private Text _goldText;

		[SerializeField]
		private Text _xpText;

		[SerializeField]
		private GameObject _closedSafe;

		[SerializeField]
		private GameObject _openedSafe;

		[SerializeField]
		private GameObject _emptySafe;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _openAction;

		private bool _isFailed;

		public void Setup(int gold, int xp, bool isFailed)
		{
			_isFailed = isFailed;
			_goldText.text = gold.GetString();
			_xpText.text = xp.GetString();

			_closedSafe.SetActive(true);
			_openedSafe.SetActive(false);
			_emptySafe.SetActive(false);
		}

		public void Open()
		{
			_closedSafe.SetActive(false);
			_openedSafe.SetActive(!_isFailed);
			_emptySafe.SetActive(_isFailed);

			if (_openAction != null)
			{
				_aspectAction.PlayAction(_openAction, new object[] { "target", gameObject });
			}
		}
	}
}
