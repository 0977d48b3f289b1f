/*
 * Loading popup that shows a localized message with either a spinner or a progress bar. On show it
 * resets to spinner mode and takes the localization key from the show context, falling back to
 * "connecting_text" when the context is not a non-empty string. It then renders the text and
 * subscribes to language changes so the text is re-resolved; the subscription is dropped once hide
 * completes. While the popup is up, callers switch between bar and spinner with ShowProgress and
 * HideProgress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Common.Messaging;
using FenriNo.Menu;
using FenriNo.Menu.Widgets;
using FenriNo.Profile;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Model;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Loading.Client
{
	public class ZUiLoadingPopupController : ZUiBaseWidget
	{
		#region Inspector Attributes

		[SerializeField]
		private Text _text;
		[SerializeField]
		private GameObject _spinner;
		[SerializeField]
		private ZUiProgressBarWidget _progressBarWidget;

		#endregion

		/// <summary>
		/// The key is stored rather than the resolved text so that OnLanguageChanged can re-resolve
		/// it in the new language.
		/// </summary>
		private string _textKey;
		
        protected override void DoWillShow(object context)
        {
            _progressBarWidget.gameObject.SetActive(false);
            _spinner.SetActive(true);
            
            // `as` yields null for any non-string context, so an int or null context also ends up
            // on the default key.
            _textKey = context as string;

            if (string.IsNullOrEmpty(_textKey)) {
	            _textKey = "connecting_text";
            }
            
            UpdateText();

            // This is paired with the unsubscribe in DoDidHide.
            ZLocalization.eventLanguageChanged += OnLanguageChanged;
        }

        protected override void DoDidHide()
        {
            ZLocalization.eventLanguageChanged -= OnLanguageChanged;
        }
        
        #region API Methods

        /// <summary>
        /// The value is passed to the bar unchanged, with no clamping here.
        /// </summary>
        public void ShowProgress(float value)
        {
	        _spinner.SetActive(false);
	        _progressBarWidget.gameObject.SetActive(true);

	        _progressBarWidget.value = value;
        }

        /// <summary>
        /// The bar keeps its last value while hidden, and the next ShowProgress overwrites it.
        /// </summary>
        public void HideProgress()
        {
	        _spinner.SetActive(true);
	        _progressBarWidget.gameObject.SetActive(false);
        }

        #endregion

        #region SubClass Methods

        private void OnLanguageChanged(string languageId)
        {
            UpdateText();
        }

        private void UpdateText()
        {
            _text.text = ZLocalization.String(_textKey);
        }

        #endregion
	}
}
