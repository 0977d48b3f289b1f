/*
 * Job that shows the "league_notification" popup for the duration its controller specifies, hides
 * it, then completes successfully.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client
{
    public class ZJobLeagueShowNotification : ZJob<ZAnsSimple>
    {
        #region Execution

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        #endregion Execution

        #region Coroutines

        IEnumerator CoExecute()
        {
            ZUiManager.instance.ShowPopup("league_notification");
            // The controller is fetched after ShowPopup, and its duration is used in seconds for
            // the wait.
            ZUiLeagueNotificationController controller = ZUiWidgetsUtility.GetPopupController<ZUiLeagueNotificationController>("league_notification");
            yield return new WaitForSeconds(controller.duration);
            ZUiManager.instance.TryHidePopup("league_notification");
            Fetch(new ZAnsSimple(true));
        }

        #endregion
    }
}
