using System.Collections;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using JalriNor;
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.Leaderboard.Client
{
    /// <summary>
    /// Puts the player's row on the server's leaderboard. Successful only when the server stores it;
    /// a missing row (no profile yet) is not sent.
    /// </summary>
    public class ZJobLeaderboardPut : ZJobSimple<ZAnsSimple>
    {
        private readonly ZLeaderboardUserInfo _userInfo;

        public ZJobLeaderboardPut(ZLeaderboardUserInfo userInfo)
        {
            _userInfo = userInfo;
        }

        protected override IEnumerator CoExecute()
        {
            bool stored = false;
            if (_userInfo != null)
            {
                var job = new ZNetworkJobRequest<ZServerPutResponse>(new ZClientPutRequest { userInfo = _userInfo });
                yield return ScheduleAndWaitJob(job);
                stored = job.isSuccessful && job.ans.response.ansCode == ZServerPutResponse.AnsCode.ok;
            }

            Fetch(new ZAnsSimple(stored));
        }
    }
}
