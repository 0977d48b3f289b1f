// Part of the stand-in for the ad network's plug-in (see RewardedVideo): the switches a test sets and what it
// reads back. Clear() puts everything back: supported, no video ready, nothing shown.
namespace Ads
{
	public static class RewardedVideoStandIn
	{
		/// <summary>
		/// Whether the platform shows ads at all (default true).
		/// </summary>
		public static bool supported = true;

		/// <summary>
		/// Whether a video is ready to show (default false). Showing it uses it up.
		/// </summary>
		public static bool available;

		/// <summary>
		/// How the next shown video ends (default watched to the end).
		/// </summary>
		public static RewardedVideoResult outcome = RewardedVideoResult.Watched;

		public static int shown;

		public static void Clear()
		{
			supported = true;
			available = false;
			outcome = RewardedVideoResult.Watched;
			shown = 0;
		}
	}
}
