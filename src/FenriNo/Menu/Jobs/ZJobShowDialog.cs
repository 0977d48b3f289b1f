/*
 * Shows the dialog popup with the given parameters and completes once that popup is hidden again.
 * Execution starts a coroutine that opens the popup, checks each frame whether it is still shown,
 * and then fetches a true answer. A forced fetch hides the popup and stops the coroutine, so the
 * coroutine does not fetch as well.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using JalriNor;
using JalriNor.Skeleton;

using FenriNo.Menu.Common;
using JalriNor.Global;
using FenriNo.Common;

namespace FenriNo.Menu.Jobs
{
    public class ZJobShowDialog : ZJobSimple<ZAnsSimple>
    {
        private object _dialogParams;

        public ZJobShowDialog(string dialogId)
        {
            // A bare id is wrapped in a parameter dictionary under the "dialog_id" key, the same
            // shape the other constructor receives directly.
            _dialogParams = new Dictionary<string, object> { { "dialog_id", dialogId } };
        }

        public ZJobShowDialog(Dictionary<string, object> dialogParams)
        {
            _dialogParams = dialogParams;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.dialogPopup);
            StopAllCoroutines();
        }

        private IEnumerator CoExecute()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.dialogPopup, _dialogParams);
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.dialogPopup));

            Fetch(new ZAnsSimple(true));
        }
    }
}
