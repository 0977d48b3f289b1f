/*
 * Asks the user to confirm with a message box and answers whether the chosen button matches the
 * expected result. Execution starts a coroutine that schedules a message-box job, waits until it
 * finishes, and then fetches this job's own answer.
 */
using System.Collections;

using FenriNo.Menu.Common;
using JalriNor;

namespace FenriNo.Menu.Jobs
{
    public class ZJobConfirmAction : ZJob<ZAnsSimple>
    {
        private string _message;
        private string _title;
        private ZMessageBoxButtons _buttons;
        private ZDialogResult _successfulResult;

        public ZJobConfirmAction(string message, string title, ZMessageBoxButtons buttons, ZDialogResult successfulResult)
        {
            _message = message;
            _title = title;
            _buttons = buttons;
            _successfulResult = successfulResult;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            var jobShowMessage = new ZJobShowMessageBox(_message, _title, _buttons);
            yield return ScheduleAndWaitJob(jobShowMessage);

            // The answer is true only when the box's result equals the configured successful
            // result; any other result gives false.
            Fetch(new ZAnsSimple(jobShowMessage.ans.dialogResult == _successfulResult));
        }
    }
}
