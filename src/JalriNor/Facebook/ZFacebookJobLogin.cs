using System.Collections.Generic;
using Facebook.Unity;

namespace JalriNor.Facebook
{
	/// <summary>
	/// Signs in through the social sign-in plug-in with the read permissions the game needs. The
	/// answer is successful when an account was signed in, and then carries its token and user id;
	/// a cancelled or failed sign-in answers unsuccessful with the plug-in's error, if any.
	/// </summary>
	public class ZFacebookJobLogin : ZJob<ZFacebookJobLogin.Ans>
	{
		public class Ans : ZAns
		{
			private bool _isSuccessful;

			public string accessToken { get; private set; }

			public string userId { get; private set; }

			public string error { get; private set; }

			public Ans(bool isSuccessful, string accessToken = "", string userId = "", string error = null)
			{
				_isSuccessful = isSuccessful;
				this.accessToken = accessToken;
				this.userId = userId;
				this.error = error;
			}

			public override bool isSuccessful
			{
				get { return _isSuccessful; }
			}
		}

		public static readonly List<string> readPermissions = new List<string> { "public_profile" };

		protected override void DoExecute()
		{
			if (!FB.IsInitialized)
			{
				Fetch(new Ans(false, error: "not initialised"));
				return;
			}

			FB.LogInWithReadPermissions(readPermissions, OnLogin);
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			return new Ans(false);
		}

		private void OnLogin(ILoginResult result)
		{
			if (result == null || result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.AccessToken == null)
			{
				Fetch(new Ans(false, error: result == null ? null : result.Error));
				return;
			}

			Fetch(new Ans(true, result.AccessToken.TokenString, result.AccessToken.UserId));
		}
	}
}
