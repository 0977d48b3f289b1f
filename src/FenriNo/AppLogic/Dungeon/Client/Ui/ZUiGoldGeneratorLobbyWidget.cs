/*
 * Lobby widget that shows the gold generator's mining progress and starts its devastation on
 * click. UpdateState pulls goldMiningProgress from ZDungeonManager into progress, and the progress
 * setter pushes the value into the level view and toggles the particle object. A click starts a
 * coroutine that schedules ZJobDevastateGoldGenerator and waits for it to finish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Common.View;
using FenriNo.Menu.Widgets;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Dungeon.Client.Ui
{
    public class ZUiGoldGeneratorLobbyWidget : ZUiInteractableWidget, ZIUpdatable
    {
        #region Public properties

        public float progress
        {
            get { return _progress; }

            set
            {
                // Every assignment re-applies the view, even if the value is unchanged, so the
                // setter also serves as a refresh.
                _progress = value;
                ApplySettings();
            }
        }

        #endregion

        #region Private fields

        private float _progress;

        [SerializeField] private Button _button;
        [SerializeField] private ZLevelViewController _levelViewController;
        [SerializeField] private GameObject _goParticle;
        [SerializeField] private GameObject _content;

        /// <summary>
        /// The generator's content object, where the gold it gives flies from.
        /// </summary>
        public GameObject content { get { return _content; } }

        #endregion
        
        #region Implement ZUiInteractableWidget

        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }

        #endregion

        #region Ui callbacks

        public void OnClick()
        {
            // Clicks are ignored while progress is below 0.01: at 0.005 nothing happens, and at
            // 0.01 or above the devastate job is started.
            if (progress < 0.01f)
                return;

            StartCoroutine(CoDevastate());
        }

        #endregion

        #region Implement ZIUpdatable

        public void UpdateState()
        {
            // Reads 1.0 when the manager tracks no gold timer, so the widget then shows a full
            // generator.
            progress = ZDungeonManager.instance.goldMiningProgress;
        }

        #endregion

        #region Private methods

        private void ApplySettings()
        {
            _levelViewController.value = _progress;

            // The check reads the controller's stored value rather than _progress, so the particle
            // is hidden once that value reaches 1.0 and shown for anything below.
            if (_levelViewController.value >= 1.0f)
                _goParticle.SetActive(false);
            else
                _goParticle.SetActive(true);
        }

        private IEnumerator CoDevastate()
        {
            ZJobDevastateGoldGenerator jobDevastateGoldGenerator = new ZJobDevastateGoldGenerator();
            // The job's answer is not inspected; the coroutine only waits for the job to complete.
            yield return this.ScheduleAndWaitJob(jobDevastateGoldGenerator);
        }
        
        #endregion
    }
}
