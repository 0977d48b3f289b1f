/*
 * Job that shows the new-rank popup for an old and new rank. It waits until the popup is closed,
 * then completes with a successful answer.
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
    public class ZJobLeagueShowNewRank : ZJob<ZAns>
    {
        #region fields

        int _rankOld;
        int _rankNew;

        #endregion fields

        #region Execution

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        #endregion Execution

        #region Constructor
        public ZJobLeagueShowNewRank(int rankOld, int rankNew)
        {
            _rankOld = rankOld;
            _rankNew = rankNew;
        }

        #endregion

        #region Coroutines

        IEnumerator CoExecute()
        {
            // The popup receives its context as a two-item list, old rank first and new rank
            // second.
            var ranks = new List<int>() { _rankOld, _rankNew };
            // A quarter-second pause comes before the popup opens.
            yield return new WaitForSeconds(0.25f);
            ZUiManager.instance.ShowPopup(ZUiPopupKey.leagueNewRankPopup, ranks);
            // Waiting for the end of the frame means the shown-check below starts only after the
            // frame in which ShowPopup was called.
            yield return new WaitForEndOfFrame();
            yield return new WaitWhile(() => ZUiManager.instance.IsPopupShown(ZUiPopupKey.leagueNewRankPopup));
            Fetch(new ZAnsSimple(true));
        }

        #endregion
    }
}
