/*
 * Holds the client back until the server reports that its marketing version is playable. Each pass
 * of the outer loop runs a network-wrapped inner job. That job sends the version and turns the
 * server's answer code into its result. If the answer is anything but playable, the outer job
 * shows an update-required message box, opens the store page taken from config, and checks again.
 * The outer job fetches success only once the server returns playable.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using FenriNo.AppLogic.VersionControl.Common.Protocol;
using FenriNo.Jobs;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Settings;
using FenriNo.Skeleton;
using JalriNor;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.VersionControl.Client
{
    public class ZJobCheckAppVersion : ZJob<ZAnsSimple>
    {
        /// <summary>
        /// Carries the server's version verdict together with the job's success flag, so the outer
        /// loop can tell "request done" apart from "version accepted".
        /// </summary>
        private class Ans : ZAnsSimple
        {
            public ZServerCheckAppVersionResponse.AnsCode versionStatus { get; private set; }

            public Ans(bool code, ZServerCheckAppVersionResponse.AnsCode versionStatus) : base(code)
            {
                this.versionStatus = versionStatus;
            }
        }

        private class JobInner : ZJobSimple<Ans>
        {
            /// <summary>
            /// Kept so that a normal or forced fetch can stop the request coroutine if it is still
            /// running.
            /// </summary>
            private Coroutine _executeCoroutine;

            protected override void DoExecute()
            {
                _executeCoroutine = StartCoroutine(CoExecute());
            }

            protected override void DoFetch(Ans ans)
            {
                if (_executeCoroutine != null) {
                    StopCoroutine(_executeCoroutine);
                }
            }

            protected override void DoForceFetch(Ans ans, ref ZIJob restoringJob)
            {
                if (_executeCoroutine != null) {
                    StopCoroutine(_executeCoroutine);
                }
            }

            protected override Ans CreateForceFetchAns(bool ansCode)
            {
                // A forced fetch has no server reply, so it reports internalError, which the outer
                // loop treats as not playable.
                return new Ans(ansCode, ZServerCheckAppVersionResponse.AnsCode.internalError);
            }

            private IEnumerator CoExecute()
            {
                // Stays internalError unless a successful response with a body arrives.
                var ansCode = ZServerCheckAppVersionResponse.AnsCode.internalError;

                var clientVersion = new ZClientCheckAppVersionRequest {
                    version = ZVersionUtility.versionMarketing
                };

                var job = new ZNetworkJobRequest<ZServerCheckAppVersionResponse>(clientVersion);
                yield return ScheduleAndWaitJob(job);

                if (job.isSuccessful && job.ans != null) {
                    ansCode = job.ans.response.ansCode;
                }

                // Always fetches true, even when the request failed; the verdict travels in
                // versionStatus instead.
                Fetch(new Ans(true, ansCode));
            }
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            // The only way out is a playable verdict, so after each store visit the check runs
            // again.
            while(true) {
                var job = new ZNetworkJob<Ans>(new JobInner(), "check_app_version");
                yield return ScheduleAndWaitJob(job);

                if (job.ans.isSuccessful &&
                    job.ans.innerAns.versionStatus == ZServerCheckAppVersionResponse.AnsCode.playable) {
                    break;
                }

                var action = new ZJobShowMessageBox(
                    "application_update_required_message", "application_update_required_title",
                    ZMessageBoxButtons.Ok);
                yield return ScheduleAndWaitJob(action);

                Application.OpenURL(GetStoreUrl());
            }

            Fetch(new ZAnsSimple(true));
        }

        private string GetStoreUrl()
        {
            // The "current_store" value selects which entry under "urls" is opened.
            var config = ZNewGlob<ZConfigManager>.instance.GetConfig("app_store");
            var store = config.GetValue<string>("current_store");

            return config.GetValue<string>("urls", store);
        }
    }
}
