/*
 * Splash popup with the same spinner, progress bar and localized text as the loading popup, plus a
 * rotating help hint. Start calls DoWillShow(null), so the splash gets its default text even
 * without a show call. A hint is picked on will-show when no rotation coroutine is running.
 * DoDidShow starts a coroutine that swaps to a different random hint every _helpDuration seconds.
 * DoWillHide stops the coroutine and clears its handle, so the next show picks a fresh hint and
 * restarts the rotation. The language handler is added on will-show and removed on did-hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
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
	public class ZUiSplashPopupController : ZUiBaseWidget
	{
		#region Inspector Attributes

		[SerializeField]
		private Text _text;

		/// <summary>
		/// The I2 Localize component receives the chosen hint key as its Term, and I2 resolves the
		/// text from it.
		/// </summary>
		[Space]
		[Header("Help")]
		[SerializeField]
		private Localize _helpLocalize;
		/// <summary>
		/// Number of seconds each hint stays before the coroutine replaces it.
		/// </summary>
		[SerializeField]
		private float _helpDuration;

		[Space]
		[SerializeField]
		private GameObject _spinner;
		[SerializeField]
		private ZUiProgressBarWidget _progressBarWidget;

		#endregion

		private string _textKey;
		/// <summary>
		/// The field starts empty, which is not in _helpTerms, so IndexOf gives -1 and the first
		/// pick may be any hint.
		/// </summary>
		private string _helpTerm = string.Empty;

		/// <summary>
		/// A null handle means no rotation is running; it guards both show callbacks and is reset
		/// in DoWillHide.
		/// </summary>
		private Coroutine _showHelpTextCoroutine;
		
		/// <summary>
		/// The hint keys are static, so every instance draws from the same list.
		/// </summary>
		private static List<string> _helpTerms = new List<string>() {
			"start_hint_1"
            , "start_hint_2"
            , "start_hint_3"
            , "start_hint_4"
            , "start_hint_5"
            , "start_hint_6"
		};

		/// <summary>
		/// This sets up the default text and an initial hint as soon as the component starts.
		/// </summary>
		private void Start()
		{
			this.DoWillShow(null);
		}

        protected override void DoWillShow(object context)
        {
            _progressBarWidget.gameObject.SetActive(false);
            _spinner.SetActive(true);
            
            string textKey = context as string;

            if (string.IsNullOrEmpty(textKey)) {
	            _textKey = "connecting_text";
            } else {
	            _textKey = textKey;
            }
            
            UpdateText();

            ZLocalization.eventLanguageChanged += OnLanguageChanged;
            
            // If the rotation is already running, a repeated show keeps the current hint instead
            // of jumping to a new one.
            if (_showHelpTextCoroutine == null) {
	            UpdateHelpText();
            }
        }

        protected override void DoDidShow(object context)
        {
            if (_showHelpTextCoroutine == null) {
	            _showHelpTextCoroutine = this.StartCoroutine(CoShowHelpText());
            }
        }

        protected override void DoWillHide()
        {
            // Clearing the handle here lets the next DoWillShow pick a new hint and the next
            // DoDidShow start a new loop.
            if (_showHelpTextCoroutine != null) {
	            this.StopCoroutine(_showHelpTextCoroutine);
                _showHelpTextCoroutine = null;
            }
        }

        protected override void DoDidHide()
        {
            ZLocalization.eventLanguageChanged -= OnLanguageChanged;
        }

        #region API Methods

        public void ShowProgress(float value)
        {
	        _spinner.SetActive(false);
	        _progressBarWidget.gameObject.SetActive(true);

	        _progressBarWidget.value = value;
        }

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

        private IEnumerator CoShowHelpText()
        {
	        // The loop ends only through StopCoroutine, or when the GameObject is deactivated or
	        // destroyed.
	        while (true) {
		        // The wait comes first, so the hint chosen on show stays visible for a full
		        // interval.
		        yield return new WaitForSeconds(_helpDuration);
		        
		        UpdateHelpText();
	        }
        }

        private void UpdateHelpText()
        {
	        _helpTerm = GetNextHelpTerm(_helpTerm);
	        _helpLocalize.Term = _helpTerm;
        }
        
        /// <summary>
        /// The method keeps drawing an index until it differs from the current term's position. For
        /// example, if the current term is "start_hint_3" (index 2), a draw of 2 is rejected and
        /// drawn again.
        /// </summary>
        private string GetNextHelpTerm(string currentTerm)
        {
	        int i = -1;
	        int currentIndex = _helpTerms.IndexOf(currentTerm);
            do {
	            i = ZRandomUtility.Range(0, _helpTerms.Count);
            } while(i == currentIndex);

            return _helpTerms[i];
        }

        #endregion
	}
}
