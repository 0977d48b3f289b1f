using System.Collections;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using FenriNo.Jobs;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.Leaderboard.Client
{
	/// <summary>
	/// Asks the server for the leaderboard (the best rows, up to listLimit, with the player's own
	/// row sent along) and shows them in the leaderboard popup. Offline it shows the connection
	/// box first; a failed answer shows nothing and fails the job.
	/// </summary>
	public class ZJobLeaderboardShow : ZJobSimple<ZAnsSimple>
	{
		public const string leaderboardPopup = "leaderboard_popup";

		public const int listLimit = 100;

		protected override IEnumerator CoExecute()
		{
			var userInfo = ZLeaderboardUtil.GetInfo();
			var request = new ZClientListRequest
			{
				userInfo = userInfo,
				limit = listLimit
			};

			var job = new ZNetworkJob<ZNetworkJobRequest<ZServerListResponse>.Ans>(
				new ZNetworkJobRequest<ZServerListResponse>(request), "leaderboard_list");
			yield return ScheduleAndWaitJob(job);

			var response = job.ans.isSuccessful ? job.ans.innerAns.response : null;
			if (response == null || response.ansCode != ZServerListResponse.AnsCode.ok)
			{
				Fetch(new ZAnsSimple(false));
				yield break;
			}

			var popup = ZUiWidgetsUtility.GetPopupController<ZUiLeaderboardPopupController>(leaderboardPopup);
			popup.Setup(response.results, listLimit, userInfo);
			ZNewGlob<ZUiManager>.instance.ShowPopup(leaderboardPopup);

			Fetch(new ZAnsSimple(true));
		}

		protected override void DoForceFetch(ZAnsSimple forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
		}
	}
}
