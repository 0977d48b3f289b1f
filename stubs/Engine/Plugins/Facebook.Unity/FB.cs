// Stand-in for the social sign-in plug-in's entry class (Facebook.Unity.FB). Nothing leaves the machine:
// Init marks the plug-in ready, sign-in answers cancelled unless a test has set an account in FBStandIn,
// and app events and purchases are kept in FBStandIn's lists for a test to read.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static bool IsInitialized { get; internal set; }

		public static string AppId { get; internal set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Init(Settings.FacebookSettings.AppId, onInitComplete, onHideUnity);
		}

		public static void Init(string appId, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			AppId = appId;
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			FBStandIn.activations++;
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LoginResult result;
			if (FBStandIn.account == null)
			{
				result = new LoginResult(null, true, null);
			}
			else
			{
				AccessToken.CurrentAccessToken = FBStandIn.account;
				result = new LoginResult(FBStandIn.account, false, null);
			}
			callback?.Invoke(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			FBStandIn.appEvents.Add(new FBStandIn.AppEvent(logEvent, valueToSum, parameters));
		}

		/// <summary>
		/// Kept in FBStandIn.shares; answers with a post id while signed in, else with an error.
		/// </summary>
		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			ShareResult result;
			if (!IsLoggedIn)
			{
				result = new ShareResult(null, false, "not logged in");
			}
			else
			{
				FBStandIn.shares.Add(new FBStandIn.Share(toId, link, linkName));
				result = new ShareResult("stand-in-post-" + FBStandIn.shares.Count, false, null);
			}
			callback?.Invoke(result);
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			FBStandIn.purchases.Add(new FBStandIn.Purchase(logPurchase, currency, parameters));
		}
	}
}
