using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Menu.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets.Hud
{
	/// <summary>
	/// A power-up button of the game HUD with the count the player holds. Pressing it starts the
	/// power-up (clickStarted), letting go ends the aim (clickEnded), and its cancel button takes
	/// the power-up back (canceled). It reacts only while interactable; with none held, the use
	/// job's check opens the not-enough popup.
	/// </summary>
	public class ZUiPowerUpWidget : ZUiInteractableWidget, IPointerDownHandler, IPointerUpHandler
	{
		public event Action<ZUiPowerUpWidget> clickStarted;
		public event Action<ZUiPowerUpWidget> clickEnded;
		public event Action<ZUiPowerUpWidget> canceled;

		[SerializeField]
		private ZGpPowerUpType _powerUpType;

		[SerializeField]
		private Text _countText;

		[SerializeField]
		private ZButton _cancelButton;

		private int _value;
		private bool _isPressed;

		public ZGpPowerUpType powerUpType
		{
			get { return _powerUpType; }
		}

		public int value
		{
			get { return _value; }
			set
			{
				_value = value;
				_countText.text = value.GetString();
			}
		}

		private void Awake()
		{
			_cancelButton.onClickEnd.AddListener(OnCancelButtonClicked);
		}

		protected override void DoSetInteraction(bool value)
		{
			_cancelButton.interactable = value;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!isInteractable)
			{
				return;
			}

			_isPressed = true;
			if (clickStarted != null)
			{
				clickStarted(this);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!_isPressed)
			{
				return;
			}

			_isPressed = false;
			if (clickEnded != null)
			{
				clickEnded(this);
			}
		}

		private void OnCancelButtonClicked()
		{
			if (canceled != null)
			{
				canceled(this);
			}
		}
	}
}
