using Facebook.Unity;
using JalriNor.Skeleton;

namespace JalriNor.Facebook
{
	/// <summary>
	/// The state of the social sign-in plug-in as the game reads it: whether it is initialised,
	/// whether an account is signed in, and that account's token and user id (empty when none).
	/// </summary>
	public class ZFacebookManager : ZNewGlob<ZFacebookManager>
	{
		public bool isFbInited
		{
			get { return FB.IsInitialized; }
		}

		public bool isLoggedIn
		{
			get { return FB.IsInitialized && FB.IsLoggedIn; }
		}

		public string accessToken
		{
			get { return isLoggedIn ? AccessToken.CurrentAccessToken.TokenString : string.Empty; }
		}

		public string userId
		{
			get { return isLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty; }
		}
	}
}
