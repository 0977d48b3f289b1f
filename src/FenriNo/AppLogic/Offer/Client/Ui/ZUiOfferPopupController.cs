using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Offer.Client.Ui
{
	/// <summary>
	/// Shows one offer (the ZOfferSettings given as context): the accept button for its price
	/// type, its discount and its time left. Accepting pays the price and takes the rewards
	/// (ZJobOfferMakeDecision); closing declines the offer. Either way the popup hides when the
	/// decision is made.
	/// </summary>
	public class ZUiOfferPopupController : ZUiInteractableWidget
	{
		#region Fields

		[SerializeField] private ZUiOfferAcceptButtonFacebook _acceptButtonFacebook;
		[SerializeField] private ZUiOfferAcceptButtonVideoAd _acceptButtonVideoAd;
		[SerializeField] private ZUiOfferAcceptButtonYoutube _acceptButtonYoutube;
		[SerializeField] private ZUiOfferAcceptButtonInApp _acceptButtonInApp;

		[SerializeField] private Text _discountText;
		[SerializeField] private Text _timerText;

		[SerializeField] private ZButton _closeButton;

		private Dictionary<ZOfferPriceType, ZUiOfferAcceptButton> _acceptButtons;

		private ZOfferSettings _offerSettings;
		private ZUiOfferAcceptButton _acceptButton;
		private Coroutine _timerCoroutine;
		#endregion

		#region Properties

		/// <summary>
		/// The accept button of the offer shown (the one of its price type).
		/// </summary>
		public ZUiOfferAcceptButton acceptButton
		{
			get { return _acceptButton; }
		}

		public ZOfferSettings offerSettings
		{
			get { return _offerSettings; }
		}
		#endregion

		#region Methods

		protected override void DoInit()
		{
			_acceptButtons = new Dictionary<ZOfferPriceType, ZUiOfferAcceptButton>
			{
				{ ZOfferPriceType.ShareFb, _acceptButtonFacebook },
				{ ZOfferPriceType.WatchAd, _acceptButtonVideoAd },
				{ ZOfferPriceType.WatchYoutube, _acceptButtonYoutube },
				{ ZOfferPriceType.InApp, _acceptButtonInApp },
			};

			foreach (var button in _acceptButtons.Values)
			{
				button.button.onClickEnd.AddListener(OnAcceptButtonClicked);
			}
			_closeButton.onClickEnd.AddListener(OnCloseButtonClicked);
		}

		protected override void DoWillShow(object context)
		{
			_offerSettings = context as ZOfferSettings;
			_acceptButton = null;

			foreach (var pair in _acceptButtons)
			{
				var isOfferPrice = _offerSettings != null && pair.Key == _offerSettings.priceType;
				pair.Value.gameObject.SetActive(isOfferPrice);
				if (isOfferPrice)
				{
					_acceptButton = pair.Value;
					_acceptButton.Setup(_offerSettings);
				}
			}

			_discountText.text = _offerSettings != null && _offerSettings.discount > 0 ? string.Format("- {0} %", _offerSettings.discount) : string.Empty;
			UpdateTimer();
			isInteractable = _offerSettings != null;
		}

		protected override void DoDidShow(object context)
		{
			_timerCoroutine = StartCoroutine(CoUpdateTimer());
		}

		protected override void DoWillHide()
		{
			if (_timerCoroutine != null)
			{
				StopCoroutine(_timerCoroutine);
				_timerCoroutine = null;
			}
		}

		protected override void DoSetInteraction(bool value)
		{
			foreach (var button in _acceptButtons.Values)
			{
				button.button.interactable = value;
			}
			_closeButton.interactable = value;
		}

		public void OnAcceptButtonClicked()
		{
			MakeDecision(true);
		}

		public void OnCloseButtonClicked()
		{
			if (_offerSettings == null)
			{
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.offerPopup);
				return;
			}
			MakeDecision(false);
		}

		private void MakeDecision(bool isAccepted)
		{
			if (_offerSettings == null || !isInteractable)
			{
				return;
			}

			isInteractable = false;
			StartCoroutine(CoMakeDecision(isAccepted));
		}

		/// <summary>
		/// An accepted offer whose price was not paid stays shown, so the player can try again or
		/// close it.
		/// </summary>
		private IEnumerator CoMakeDecision(bool isAccepted)
		{
			var offerType = ZOfferManager.instance.GetOfferType(_offerSettings.id);
			var job = new ZJobOfferMakeDecision(offerType, _offerSettings, isAccepted);
			yield return this.ScheduleAndWaitJob(job);

			if (job.ans == null)
			{
				isInteractable = true;
				yield break;
			}
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.offerPopup);
		}

		/// <summary>
		/// Time left of an offer with a duration, as hours:minutes:seconds; empty for offers
		/// without one.
		/// </summary>
		private void UpdateTimer()
		{
			var hasTimer = _offerSettings != null && _offerSettings.duration > 0;
			var timeLeft = hasTimer ? ZOfferManager.instance.GetCurrentOfferLeftTime(ZOfferManager.instance.GetOfferType(_offerSettings.id)) : System.TimeSpan.Zero;
			_timerText.text = hasTimer && timeLeft > System.TimeSpan.Zero
				? string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds)
				: string.Empty;
		}

		private IEnumerator CoUpdateTimer()
		{
			while (isShown)
			{
				UpdateTimer();
				yield return new WaitForSeconds(1f);
			}
		}
		#endregion
	}
}
