/*
 * Waits for the global time manager to finish syncing, starting a sync first if it is not yet
 * synced. It answers with whether it is synced, either once syncing completes or once the timeout
 * runs out.
 */
using System.Collections;
using FenriNo.Jobs;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Common.Jobs
{
    public class ZJobSyncTime : ZNetworkJob<ZAnsSimple>
    {
        private float _timeout;

        public ZJobSyncTime(float timeout = 5f)
        {
            _timeout = timeout;
            _needCheckInternet = true;
        }

        //  ZJobSyncTime
        protected override IEnumerator CoExecute()
        {
            if (!ZNewGlob<ZTimeManager>.instance.isSynced)
            {
                ZNewGlob<ZTimeManager>.instance.TryStartSync();
            }
            var startTime = Time.realtimeSinceStartup;
            do
            {
                // A timeout of 0 or below waits without limit; with 5, the loop stops after more
                // than 5 real seconds.
                if (_timeout > 0 && Time.realtimeSinceStartup - startTime > _timeout)
                {
                    break;
                }
                yield return null;
            } while (!ZNewGlob<ZTimeManager>.instance.isSynced);
            _ans = new ZAnsSimple(ZNewGlob<ZTimeManager>.instance.isSynced);
        }
    }
}
