/*
 * Shows the time left in the shop's current sale and switches the popup title between its sale
 * text and its normal text. The status is checked once before showing and then every 0.25 seconds
 * by a coroutine hosted on ZShopManager. That coroutine is stopped when the widget starts to hide.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;
using Object = UnityEngine.Object;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopSalesTimerWidget : ZUiInteractableWidget
    {
        #region Fields

        [SerializeField] private Text _timeText;
        [SerializeField] private Localize _titleLocalize;

        private Coroutine _syncCoroutine;
        private bool _isShowing;
        #endregion

        #region Methods

        /// <summary>
        /// Checking before the show lets the widget appear already filled in, rather than updating
        /// on the first poll.
        /// </summary>
        protected override void DoWillShow(object context)
        {
            CheckStatus();
        }

        protected override void DoDidShow(object context)
        {
            _isShowing = true;
            _syncCoroutine = ZNewGlob<ZShopManager>.instance.StartCoroutine(CoSync());
        }

        protected override void DoWillHide()
        {
            _isShowing = false;
            if (_syncCoroutine != null)
            {
                ZNewGlob<ZShopManager>.instance.StopCoroutine(_syncCoroutine);
                _syncCoroutine = null;
            }
        }

        private IEnumerator CoSync()
        {
            while (_isShowing)
            {
                CheckStatus();

                yield return new WaitForSeconds(0.25f);
            }
        }

        private void CheckStatus()
        {
            // A zero or negative remaining time hides the timer and selects the normal title.
            isVisible = ZNewGlob<ZShopManager>.instance.leftSalesTime > TimeSpan.Zero;

            if (isVisible)
            {
                var days = (int)ZNewGlob<ZShopManager>.instance.leftSalesTime.TotalDays;

                if (days < 1)
                {
                    _timeText.text = ZMenuUtils.GetString(ZNewGlob<ZShopManager>.instance.leftSalesTime, 0, false);
                }
                else
                {
                    // From one day up, the text shows whole days and leftover hours: 2 days 5.5
                    // hours gives days 2 and hours 5, so "2d 5h".
                    var hours = (int)(ZNewGlob<ZShopManager>.instance.leftSalesTime - TimeSpan.FromDays(days)).TotalHours;
                    _timeText.text = string.Format("{0}d {1}h", days, hours);
                }
            }

            _titleLocalize.Term = isVisible ? "shop_popup_title_discont_text" : "shop_popup_title_text";
        }
        #endregion
    }
}
