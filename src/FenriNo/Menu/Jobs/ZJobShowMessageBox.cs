/*
 * A job that shows the shared message box popup and completes with the button the user chose. It
 * waits for any message box already on screen to close, shows its own with message, title and
 * buttons, waits for that box to close and fetches the controller's result. Fetching or
 * force-fetching stops the coroutine and hides the popup, and a forced fetch answers Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Popups;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Jobs
{
    public class ZJobShowMessageBox : ZJobSimple<ZJobShowMessageBox.Ans>
    {
        private string _message;
        private string _title;
        private ZMessageBoxButtons _buttons;

        public ZJobShowMessageBox(string message, string title, ZMessageBoxButtons buttons)
        {
            _message = message;
            _title = title;
            _buttons = buttons;
        }

        /// <summary>
        /// Shortcut for an Ok-only box, with the title defaulting to "Title".
        /// </summary>
        public ZJobShowMessageBox(string message, string title = "Title") : this(message, title, ZMessageBoxButtons.Ok)
        {
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        protected override void DoForceFetch(Ans ans, ref ZIJob restoringJob)
        {
            StopAllCoroutines();

            ZUiManager.instance.TryHidePopup(ZUiPopupKey.messageBoxPopup);
        }

        protected override void DoFetch(Ans ans)
        {
            StopAllCoroutines();
            ZUiManager.instance.TryHidePopup(ZUiPopupKey.messageBoxPopup);
        }

        /// <summary>
        /// ansCode is ignored, so every forced fetch reads as Cancel to the caller.
        /// </summary>
        protected override Ans CreateForceFetchAns(bool ansCode)
        {
            return new Ans(ZDialogResult.Cancel);
        }

        private IEnumerator CoExecute()
        {
            // Queues behind a message box already on screen, since all boxes share one popup key.
            yield return new WaitWhile(() => ZUiManager.instance.IsPopupShown(ZUiPopupKey.messageBoxPopup));

            var uiMessageBox = ZUiManager.instance.ShowPopup(ZUiPopupKey.messageBoxPopup, new Dictionary<string, object>
            {
                { "message", _message },
                { "title", _title },
                { "buttons", _buttons },
            });

            var controller = uiMessageBox.GetComponent<ZUiMessageBoxPopupController>();

            // The same wait now detects this box closing.
            yield return new WaitWhile(() => ZUiManager.instance.IsPopupShown(ZUiPopupKey.messageBoxPopup));

            Fetch(new Ans(controller.result));
        }

        public class Ans : ZAnsSimple
        {
            public Ans(ZDialogResult dialogResult) : base(true)
            {
                this.dialogResult = dialogResult;
            }

            public ZDialogResult dialogResult { get; private set; }
            /// <summary>
            /// Always successful; callers read dialogResult instead.
            /// </summary>
            public override bool isSuccessful { get { return true; } }
        }
    }

}
