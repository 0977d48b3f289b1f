using System.Collections;
using Ads;
using UnityEngine;

namespace JalriNor.AdSystem
{
	/// <summary>
	/// Shows a rewarded video through the ad network's plug-in and answers how it ended. When no
	/// video is ready, the job either answers ErrorNoCache at once or, with waitForVideo, first
	/// waits up to waitForVideoSeconds for one to load.
	/// </summary>
	public class ZAdSystemJobShowRewardedVideo : ZJob<ZAdSystemJobShowRewardedVideo.Ans>
	{
		public class Ans : ZAns
		{
			public ZAdSystemAnsCode code { get; private set; }

			public Ans(ZAdSystemAnsCode code)
			{
				this.code = code;
			}

			public override bool isSuccessful
			{
				get { return code == ZAdSystemAnsCode.Ok; }
			}
		}

		public const float waitForVideoSeconds = 5f;

		private bool _waitForVideo;

		public ZAdSystemJobShowRewardedVideo(bool waitForVideo)
		{
			_waitForVideo = waitForVideo;
		}

		protected override IEnumerator CoExecute()
		{
			if (!RewardedVideo.isSupported)
			{
				Fetch(new Ans(ZAdSystemAnsCode.NotSupportedPlatform));
				yield break;
			}

			if (!RewardedVideo.IsReady() && _waitForVideo)
			{
				float waitUntil = Time.realtimeSinceStartup + waitForVideoSeconds;
				while (!RewardedVideo.IsReady() && Time.realtimeSinceStartup < waitUntil)
				{
					yield return null;
				}
			}

			if (!RewardedVideo.IsReady())
			{
				Fetch(new Ans(ZAdSystemAnsCode.ErrorNoCache));
				yield break;
			}

			RewardedVideo.Show(result => Fetch(new Ans(ToAnsCode(result))));
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			return new Ans(ansCode ? ZAdSystemAnsCode.Ok : ZAdSystemAnsCode.Fail);
		}

		private static ZAdSystemAnsCode ToAnsCode(RewardedVideoResult result)
		{
			switch (result)
			{
				case RewardedVideoResult.Watched:
					return ZAdSystemAnsCode.Ok;
				case RewardedVideoResult.Closed:
					return ZAdSystemAnsCode.Close;
				default:
					return ZAdSystemAnsCode.Fail;
			}
		}
	}
}
