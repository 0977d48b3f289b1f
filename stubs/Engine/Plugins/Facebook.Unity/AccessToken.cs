// Part of the stand-in for the social sign-in plug-in (Facebook.Unity): the token of the signed-in account.
namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }

		public string UserId { get; private set; }

		public AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}
}
