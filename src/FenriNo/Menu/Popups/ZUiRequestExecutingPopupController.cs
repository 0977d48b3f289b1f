/*
 * Popup shown while a request runs. It sets localized loading text on show. FadeUp plays the
 * fade-up action, waits until it finishes, then starts the connecting action. Hiding ends every
 * action on the aspect action, including a connecting action that is still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Logic.Actions;

namespace FenriNo.Menu.Popups
{
    public class ZUiRequestExecutingPopupController : ZUiBaseWidget
    {
        [SerializeField]
        private Text _loadingText;
        
        [Space(2f)]
        [Header("Actions")]
        [SerializeField]
        private ZAspectAction _aspectAction;

        [SerializeField]
        private ZAction _fadeUpAction;

        [SerializeField]
        private ZAction _connectingAction;
        
        protected override void DoWillShow(object context)
        {
            _loadingText.text = ZLocalization.String("loading_popup_text");
        }
        
        protected override void DoWillHide()
        {
            _aspectAction.EndAllActions();
        }

        /// <summary>
        /// Has to be run as a coroutine by the caller. The connecting action is started but not
        /// awaited, so the coroutine ends as soon as it begins.
        /// </summary>
        public IEnumerator FadeUp()
        {
            ZAction playedAction = _aspectAction.PlayAction(_fadeUpAction);
            yield return this.WaitAction(playedAction);

            _aspectAction.PlayAction(_connectingAction);
        }
    }
}
