using System;
using Facebook.Unity;

namespace JalriNor.Facebook
{
	/// <summary>
	/// Posts a link to the feed of toId through the social sign-in plug-in. The answer is
	/// successful when the plug-in reports the post (with its id); a cancelled or failed share
	/// answers unsuccessful with the plug-in's error, if any.
	/// </summary>
	public class ZFacebookJobFeedShare : ZJob<ZFacebookJobFeedShare.Ans>
	{
		public class Ans : ZAns
		{
			private bool _isSuccessful;

			public string postId { get; private set; }

			public string error { get; private set; }

			public Ans(bool isSuccessful, string postId = "", string error = null)
			{
				_isSuccessful = isSuccessful;
				this.postId = postId;
				this.error = error;
			}

			public override bool isSuccessful
			{
				get { return _isSuccessful; }
			}
		}

		private string _toId;
		private Uri _link;
		private string _linkName;
		private string _linkCaption;
		private string _linkDescription;

		public ZFacebookJobFeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription)
		{
			_toId = toId;
			_link = link;
			_linkName = linkName;
			_linkCaption = linkCaption;
			_linkDescription = linkDescription;
		}

		protected override void DoExecute()
		{
			if (!FB.IsInitialized)
			{
				Fetch(new Ans(false, error: "not initialised"));
				return;
			}

			FB.FeedShare(_toId, _link, _linkName, _linkCaption, _linkDescription, null, string.Empty, OnShared);
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			return new Ans(false);
		}

		private void OnShared(IShareResult result)
		{
			if (result == null || result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				Fetch(new Ans(false, error: result == null ? null : result.Error));
				return;
			}

			Fetch(new Ans(true, result.PostId));
		}
	}
}
