// Stand-in for the ad network's plug-in that shows rewarded videos. Nothing is fetched or shown: a video is
// ready only when a test has made one available in RewardedVideoStandIn, and showing it ends the way that test
// chose. By default no video is ready, so a game asking for one hears that none is cached.
using System;

namespace Ads
{
	/// <summary>
	/// How a shown video ended: watched to the end, closed before the end, or broken off.
	/// </summary>
	public enum RewardedVideoResult
	{
		Watched,
		Closed,
		Failed,
	}

	public static class RewardedVideo
	{
		public static bool isSupported
		{
			get { return RewardedVideoStandIn.supported; }
		}

		public static bool IsReady()
		{
			return RewardedVideoStandIn.available;
		}

		/// <summary>
		/// Shows the ready video and reports how it ended; without a ready video it reports Failed.
		/// A shown video is used up.
		/// </summary>
		public static void Show(Action<RewardedVideoResult> onFinished)
		{
			RewardedVideoResult result = RewardedVideoResult.Failed;
			if (RewardedVideoStandIn.available)
			{
				RewardedVideoStandIn.available = false;
				RewardedVideoStandIn.shown++;
				result = RewardedVideoStandIn.outcome;
			}
			onFinished?.Invoke(result);
		}
	}
}
