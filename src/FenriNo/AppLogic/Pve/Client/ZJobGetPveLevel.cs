/*
 * Job that asks the app logic to build a PvE level and answers with its gameplay mode settings. It
 * publishes a construct command with the level number and previous star count on the "appLogic"
 * command bus. It then waits for the matching constructed event and fetches an answer that wraps
 * that event's settings.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using JalriNor;

namespace FenriNo.AppLogic.Pve.Client
{
    public class ZJobGetPveLevel : ZJob<Gameplay.Job.ZGameplayModeAns>
    {
        private int _pveLevelNo;
        private int _previousStars;

        public ZJobGetPveLevel(int pveLevelNo, Dictionary<int, int> levelsProgress)
        {
            _pveLevelNo = pveLevelNo;
            if (levelsProgress != null)
            {
                // Stays 0 when the map is null or has no entry for the level, since TryGetValue
                // writes the default value on a miss.
                levelsProgress.TryGetValue(pveLevelNo, out _previousStars);
            }
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            ZJobWaitEvent<ZProfileEventPveLevelConstructed> job = new ZJobWaitEvent<ZProfileEventPveLevelConstructed>(
                ZEventBus.GetBus("appLogic")
            );
            // Scheduled before the command is published, so a reply raised during Publish is not
            // missed.
            job.Schedule(null);

            ZProfileCmdPveLevelConstruct cmdLevelConstruct = new ZProfileCmdPveLevelConstruct()
            {
                pveLevelNo = _pveLevelNo,
                previousStars = _previousStars
            };
            ZCommandBus.GetBus("appLogic").Publish(cmdLevelConstruct);

            yield return new UnityEngine.WaitWhile(() => !job.isFetched);

            Fetch(new Gameplay.Job.ZGameplayModeAns(job.ans.message.gameplayModeSettings));
        }
    }
}
