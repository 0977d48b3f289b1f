/*
 * Job that asks the app logic to refresh league data and completes with the next league update
 * event. DoExecute registers the job on the "appLogic" event bus and then publishes
 * ZCmdLeagueUpdate, passing the force-finish flag. The coroutine waits until Handle has stored the
 * event, then calls Fetch; DoFetch removes the registration. The answer built here always reports
 * success. There is no timeout, so the job keeps waiting if no update event is published.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client
{
    /// <summary>
    /// Update the LeagueData.
    /// </summary>
    public class ZJobLeagueUpdate : ZJob<ZJobLeagueUpdate.Ans>,
        ZIEventHandler<ZProfileEventLeagueUpdated>
    {
        private bool _gotLeagueResponse;
        private Ans _ans;

        /// <summary>
        /// Copied into the command's forceFinishLeague. The parameterless constructor leaves it
        /// false.
        /// </summary>
        private bool _forceFinishLeague;

        public class Ans : ZAns
        {
            ZProfileEventLeagueUpdated _leagueData;
            bool _isSuccessful;

            public override bool isSuccessful { get { return _isSuccessful; } }
            public ZProfileEventLeagueUpdated leagueData { get { return _leagueData; } }

            public Ans(ZProfileEventLeagueUpdated leagueData, bool isSuccessful)
            {
                _leagueData = leagueData;
                _isSuccessful = isSuccessful;
            }
        }

        public ZJobLeagueUpdate()
        {
            _forceFinishLeague = false;
        }

        public ZJobLeagueUpdate(bool forceFinishLeagu)
        {
            _forceFinishLeague = forceFinishLeagu;
        }

        protected override void DoExecute()
        {
            // Registering before the command is published means an update raised while publishing
            // still reaches Handle.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueUpdated>(this);
            StartCoroutine(CoExecute());
        }

        protected override void DoFetch(Ans ans)
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueUpdated>(this);
        }

        IEnumerator CoExecute()
        {
            var cmdLeagueUpdate = new ZCmdLeagueUpdate();
            cmdLeagueUpdate.forceFinishLeague = _forceFinishLeague;
            ZCommandBus.GetBus("appLogic").Publish(cmdLeagueUpdate);
            // Polled once per frame until Handle sets the flag.
            yield return new WaitUntil(() => _gotLeagueResponse);
            Fetch(_ans);
        }

        #region Handlers

        public void Handle(ZProfileEventLeagueUpdated message)
        {
            // Any league update on the bus completes the job, not only one caused by this job's
            // command.
            _ans = new Ans(message, true);
            _gotLeagueResponse = true;
        }

        #endregion
    }
}
