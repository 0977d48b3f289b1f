using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// The game's button: onClickEnd is raised by every click that gets through (the button
	/// active and interactable).
	/// </summary>
	public class ZButton : Button
	{
		[SerializeField]
		private UnityEvent _onClickEnd = new UnityEvent();

		public UnityEvent onClickEnd
		{
			get { return _onClickEnd; }
		}

		protected override void Awake()
		{
			base.Awake();
			onClick.AddListener(OnClicked);
		}

		private void OnClicked()
		{
			_onClickEnd.Invoke();
		}
	}
}
