// Part of the stand-in for the social sign-in plug-in (Facebook.Unity.Settings): the app's settings.
// The app id is empty until the game or a test sets it; FB.Init() takes it from here.
namespace Facebook.Unity.Settings
{
	public static class FacebookSettings
	{
		public static string AppId { get; set; } = string.Empty;
	}
}
