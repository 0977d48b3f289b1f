/*
 * Shows the shield timer in the lobby. UpdateState reads the remaining shield time and, while it
 * is positive, formats it by size and shows the shield object; otherwise the shield is hidden.
 * Each show hides the shield and puts the door skeleton in its setup pose.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Shield.Client;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.Menu.Common;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Widgets.Lobby
{
    public class ZUiShieldLobbyWidget : ZUiInteractableWidget, ZIUpdatable
    {
        [SerializeField]
        private GameObject _goShield;
        [SerializeField]
        private Text _textTimer;
        [SerializeField]
        private SkeletonAnimator _doorSkeletonAnimator;

        protected override void DoWillShow(object context)
        {
            _goShield.SetActive(false);
            _doorSkeletonAnimator.Skeleton.SetToSetupPose();
        }

        public void UpdateState()
        {
            var leftTime = ZNewGlob<ZShieldManager>.instance.leftTime;
            if (leftTime > TimeSpan.Zero)
            {
                // Over an hour shows total hours and minutes, so 26h 3m gives 26:03. Over a minute
                // shows minutes and seconds, so 45m 7s gives 45:07. Otherwise only seconds show,
                // so 30 seconds gives 30s.
                if (leftTime.TotalHours > 1)
                {
                    _textTimer.text = $"{(int)leftTime.TotalHours:D2}:{leftTime.Minutes:D2}";
                }
                else if (leftTime.TotalMinutes > 1)
                {
                    _textTimer.text = $"{leftTime.Minutes:D2}:{leftTime.Seconds:D2}";
                }
                else
                {
                    _textTimer.text = $"{leftTime.Seconds:D2}s";
                }
                _goShield.SetActive(true);
            }
            else
            {
                _goShield.SetActive(false);
            }
        }
    }
}
