using Facebook.Unity;

namespace JalriNor.Facebook
{
	/// <summary>
	/// Initialises the social sign-in plug-in with the app's id; answers whether it is initialised
	/// afterwards. An already initialised plug-in answers success at once. onHideUnity is called
	/// when the plug-in covers or uncovers the game.
	/// </summary>
	public class ZFacebookJobInit : ZJobSimple<ZAnsSimple>
	{
		private string _appId;
		private HideUnityDelegate _onHideUnity;

		public ZFacebookJobInit(string appId, HideUnityDelegate onHideUnity)
		{
			_appId = appId;
			_onHideUnity = onHideUnity;
		}

		protected override void DoExecute()
		{
			if (FB.IsInitialized)
			{
				Fetch(new ZAnsSimple(true));
				return;
			}

			FB.Init(_appId, () => Fetch(new ZAnsSimple(FB.IsInitialized)), _onHideUnity);
		}
	}
}
