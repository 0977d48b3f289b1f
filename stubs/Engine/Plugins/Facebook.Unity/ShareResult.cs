// Part of the stand-in for the social sign-in plug-in (Facebook.Unity): the answer of a feed share. Nothing is
// posted anywhere: FB.FeedShare keeps the share in FBStandIn.shares and answers with a post id only while an
// account is signed in; otherwise it answers with an error.
using System;

namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal class ShareResult : IShareResult
	{
		public string PostId { get; private set; }

		public bool Cancelled { get; private set; }

		public string Error { get; private set; }

		public ShareResult(string postId, bool cancelled, string error)
		{
			PostId = postId;
			Cancelled = cancelled;
			Error = error;
		}
	}
}
