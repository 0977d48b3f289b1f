// Part of the stand-in for the social sign-in plug-in (Facebook.Unity): the answers its calls hand back.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	internal class LoginResult : ILoginResult
	{
		public AccessToken AccessToken { get; private set; }

		public bool Cancelled { get; private set; }

		public string Error { get; private set; }

		public LoginResult(AccessToken accessToken, bool cancelled, string error)
		{
			AccessToken = accessToken;
			Cancelled = cancelled;
			Error = error;
		}
	}
}
