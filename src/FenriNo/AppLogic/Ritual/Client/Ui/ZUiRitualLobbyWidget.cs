/*
 * Shows the ritual manager's current state on a lobby widget through UpdateState, the ZIUpdatable
 * member. Empty and ReadyToStart hide the orbs, the progress group, the fire and the notification.
 * Executing shows both orbs with the manager's two slot values, the white progress bar, the fire
 * and a running timer. ReadyToContinue and Interrupted hide the orbs, grey the progress images,
 * show the notification and end the timer.
 */
using JalriNor.Localization;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.AppLogic.Ritual.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Settings;
using JalriNor.Global;
using UnityEngine.UI;
using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client.Ui
{
    public class ZUiRitualLobbyWidget : ZUiInteractableWidget, ZIUpdatable
    {
        [SerializeField]
        private ZButton _button;
        [SerializeField]
        private ZUiOrbWidget _orbWidgetLeft;
        [SerializeField]
        private ZUiOrbWidget _orbWidgetRight;

        [SerializeField] 
        private GameObject _progressGroup;
        [SerializeField]
        private ZUiProgressBarWidget _progressBarWidget;
        [SerializeField]
        private ZUiTimerWidget _timer;

        [SerializeField] 
        private GameObject _notification;

        [SerializeField] 
        private Image[] _imagesToGrayout;

        [SerializeField] 
        private ParticleSystem _particleFire;
        
        private int[] _currentOrbsIndexes = new int[2] { -1, -1 };
        
        protected override void DoWillShow (object context)
        {
            // Progress, notification and fire are reset on each show until UpdateState applies the
            // real state.
            base.DoWillShow(context);
            
            _progressBarWidget.value = 0;

            this._notification.SetActive (false);
            this._particleFire.Stop();
        }
        
        protected override void DoSetInteraction (bool value)
        {
            // Only the button follows the interaction flag; the orb widgets are not touched.
            this._button.interactable = value;
        }

        public void UpdateState ()
        {
            // A state not listed in the cases leaves the widget as it was.
            switch (ZNewGlob<ZRitualManager>.instance.state)
            {
                case ZProfileDataRitual.State.Empty:
                case ZProfileDataRitual.State.ReadyToStart:
                    SetEmpty();
                    break;
                case ZProfileDataRitual.State.Executing:
                    SetExecuting();
                    break;
                case ZProfileDataRitual.State.ReadyToContinue:
                case ZProfileDataRitual.State.Interrupted:
                    SetInterrupted();
                    break;
            }
        }

        private void SetEmpty()
        {
            SwitchOrbWidgets(false);
            TrySetOrbsOnTotem(-1, -1);
            this._progressGroup.SetActive (false);
            this._particleFire.Stop();
            this._notification.SetActive (false);
        }

        private void SetExecuting()
        {
            SwitchOrbWidgets(true);
            this._progressGroup.SetActive(true);
            this._progressBarWidget.value = ZNewGlob<ZRitualManager>.instance.meltingProgress;
            // The timer is begun only once, so repeated updates in Executing do not restart it.
            if (!this._timer.isBegun)
                this._timer.Begin();
            TrySetOrbsOnTotem(ZNewGlob<ZRitualManager>.instance.firstOrbSlot.orbValue,
                ZNewGlob<ZRitualManager>.instance.secondOrbSlot.orbValue);
            this._particleFire.Play();
            SwitchProgressCounterColor(Color.white);
            this._notification.SetActive(false);
        }

        private void SetInterrupted()
        {
            SwitchOrbWidgets(false);
            TrySetOrbsOnTotem(-1, -1);
            SwitchProgressCounterColor(Color.gray);
            this._progressBarWidget.value = ZNewGlob<ZRitualManager>.instance.meltingProgress;
            this._particleFire.Stop();
            this._notification.SetActive (true);
            // TryEnd, rather than End, is used because the timer may never have begun.
            this._timer.TryEnd ();
        }

        private void SwitchProgressCounterColor(Color colorToSet)
        {
            for (int i = 0; i < _imagesToGrayout.Length; i++)
            {
                _imagesToGrayout[i].color = colorToSet;
            }
        }

        /// <summary>
        /// A value of -1 means leave the orbs alone. Values are applied, and the orbs shown, only
        /// if neither side is -1. For example, (3, 7) sets both, while (-1, -1) from SetEmpty does
        /// nothing.
        /// </summary>
        private void TrySetOrbsOnTotem(int valueLeft, int valueRight)
        {
            if (valueLeft != -1 && valueRight != -1)
            {
                this._orbWidgetLeft.value = valueLeft;
                this._orbWidgetRight.value = valueRight;
                SwitchOrbWidgets(true);
            }
        }

        private void SwitchOrbWidgets(bool switcher)
        {
            this._orbWidgetLeft.isVisible = switcher;
            this._orbWidgetRight.isVisible = switcher;
        }
    }
}
