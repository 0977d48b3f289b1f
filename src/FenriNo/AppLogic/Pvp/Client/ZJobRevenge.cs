/*
 * Starts a revenge attempt from a recorded defence result. It shows the loading popup and runs an
 * opponent-search job for that result. On success it either starts the game at once, when the
 * result carries a stolen orb, or hides the popup and opens the search-opponent screen. A failed
 * search only hides the popup. Every path ends with a successful answer, so callers cannot tell
 * the outcomes apart from the answer.
 */
using System.Collections;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Common.Commands;
using FenriNo.Common.Messaging;
using FenriNo.Common.Jobs;
using FenriNo.Gameplay.Job;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pvp.Client
{
    public class ZJobRevenge : ZJob<ZAnsSimple>
    {
        public ZJobRevenge(ZProfileDataDefenceDungeonResult defenceDungeonResult)
        {
            _defenceDungeonResult = defenceDungeonResult;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.loadingPopup, "loading_text", null, false);
            
            var jobSearchOpponent = new ZJobSearchOpponent(_defenceDungeonResult);
            // The coroutine resumes only after the search job finishes, so its answer is complete
            // when it is read below.
            yield return ScheduleAndWaitJob(jobSearchOpponent);

            if (jobSearchOpponent.ans.isSuccessful)
            {
                // Only on this branch is the loading popup left shown while the game-start job
                // runs.
                if (_defenceDungeonResult.stolenOrb > 0)
                {
                    var jobGameStart = new ZJobGameStart(jobSearchOpponent.ans.gameplayModeSettings, 0);
                    yield return ScheduleAndWaitJob(jobGameStart);
                }
                else
                {
                    ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.loadingPopup, null);
                    var screen = ZNewGlob<ZUiManager>.instance.ShowScreen("search_opponent_screen", jobSearchOpponent.ans.gameplayModeSettings);
                    // The screen opened for revenge hides its skip group, unlike its other uses.
                    screen.GetComponent<Menu.Screens.ZUiSearchOpponentScreenController>().isSkipGroupShown = false;
                }
            }
            else
            {
                ZNewGlob<ZUiManager>.instance.HidePopup(ZUiPopupKey.loadingPopup, null);
            }

            // Success is reported even when the search failed.
            Fetch(new ZAnsSimple(true));
        }

        private ZProfileDataDefenceDungeonResult _defenceDungeonResult;
    }
}
