/*
 * A countdown display that polls a progress provider. Setup stores the provider and refresh
 * interval and refreshes once. Begin starts periodic refreshes from Update and the clock rotation,
 * and End stops them. Each refresh writes the remaining time text and the bar value when those
 * parts are assigned, then runs every registered callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Widgets
{
    public class ZUiTimerWidget : ZUiInteractableWidget, ZIProcess
    {
        /// <summary>
        /// Returned by the provider on each refresh; leftTime goes to the text and value goes to
        /// the progress bar.
        /// </summary>
        public struct Progress
        {
            public TimeSpan leftTime;
            public TimeSpan duration;
            public float value;
        }

        public bool isBegun { get; private set; }

        [SerializeField]
        private ZUiClockWidget _clockWidget;
        [SerializeField]
        private ZUiProgressBarWidget _progressBarWidget;
        [SerializeField]
        private Text _leftTimeText;

        private float _updateDelay = 0.25f;
        private Func<Progress> _getProgressFunc;
        private float _t;
        private List<Action> _updateCallbacks = new List<Action>();

        public void Setup(Func<Progress> getProgressFunc, float updateDelay = 0.25f)
        {
            _getProgressFunc = getProgressFunc;
            _updateDelay = updateDelay;
            UpdateProgress();
        }

        public void AddUpdateCallback(Action callback)
        {
            _updateCallbacks.Add(callback);
        }

        public void RemoveUpdateCallback(Action callback)
        {
            // RemoveAll drops every registration of the same delegate, so a callback added twice
            // is removed fully in one call.
            _updateCallbacks.RemoveAll(x => x == callback);
        }

        public void Begin()
        {
            _t = 0;
            UpdateProgress();
            if (_clockWidget != null) _clockWidget.StartRotating();
            isBegun = true;
        }

        public void End()
        {
            _t = 0;
            StopAllCoroutines();
            if (_clockWidget != null) _clockWidget.StopRotating();
            isBegun = false;
        }

        private void Update()
        {
            if (isBegun)
            {
                _t += Time.deltaTime;
                // _t resets to zero rather than subtracting the interval. With a 0.25 delay and
                // 0.1 s frames, a refresh happens on every third frame, at 0.3 s.
                if (_t > _updateDelay)
                {
                    UpdateProgress();
                    _t = 0;
                }
            }
        }

        private void UpdateProgress()
        {
            if (_getProgressFunc != null)
            {
                var progress = _getProgressFunc();
                if (_leftTimeText != null)
                {
                    _leftTimeText.text = ZMenuUtils.GetString(progress.leftTime, 0, false);
                }
                if (_progressBarWidget != null)
                {
                    _progressBarWidget.value = progress.value;
                }
            }
            // Iterating backwards lets a callback remove itself during the pass without skipping
            // the others; callbacks run even when no provider is set.
            for (int iCb = _updateCallbacks.Count - 1; iCb >= 0; iCb--)
            {
                _updateCallbacks[iCb]();
            }
        }
    }
}
