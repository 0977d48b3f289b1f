using System.Collections;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using JalriNor;
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.Leaderboard.Client
{
	/// <summary>
	/// Puts the player's row (ZLeaderboardUtil.GetInfo) on the server's leaderboard. It succeeds
	/// only when the server answers ok; with no row (the profile not loaded yet) nothing is sent
	/// and the job fails. Callers schedule it without waiting, so it never holds them up.
	/// </summary>
	public class ZJobLeaderboardPut : ZJobSimple<ZAnsSimple>
	{
		private ZLeaderboardUserInfo _userInfo;

		public ZJobLeaderboardPut(ZLeaderboardUserInfo userInfo)
		{
			_userInfo = userInfo;
		}

		protected override IEnumerator CoExecute()
		{
			if (_userInfo == null)
			{
				Fetch(new ZAnsSimple(false));
				yield break;
			}

			var request = new ZClientPutRequest
			{
				userInfo = _userInfo
			};

			var job = new ZNetworkJobRequest<ZServerPutResponse>(request);
			yield return ScheduleAndWaitJob(job);

			bool success = job.isSuccessful && job.ans.response != null &&
			               job.ans.response.ansCode == ZServerPutResponse.AnsCode.ok;

			Fetch(new ZAnsSimple(success));
		}

		protected override void DoForceFetch(ZAnsSimple forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
		}
	}
}
