// Part of the stand-in for the social sign-in plug-in (Facebook.Unity): the switches and records a test uses.
// Set `account` to make the next sign-in succeed with that token; read `appEvents`, `purchases` and
// `activations` (and `shares`) to see what the game reported. Clear() puts everything back (not initialised, not signed in,
// nothing recorded).
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FBStandIn
	{
		public class AppEvent
		{
			public readonly string name;
			public readonly float? valueToSum;
			public readonly Dictionary<string, object> parameters;

			public AppEvent(string name, float? valueToSum, Dictionary<string, object> parameters)
			{
				this.name = name;
				this.valueToSum = valueToSum;
				this.parameters = parameters;
			}
		}

		public class Purchase
		{
			public readonly float amount;
			public readonly string currency;
			public readonly Dictionary<string, object> parameters;

			public Purchase(float amount, string currency, Dictionary<string, object> parameters)
			{
				this.amount = amount;
				this.currency = currency;
				this.parameters = parameters;
			}
		}

		public class Share
		{
			public readonly string toId;
			public readonly System.Uri link;
			public readonly string linkName;

			public Share(string toId, System.Uri link, string linkName)
			{
				this.toId = toId;
				this.link = link;
				this.linkName = linkName;
			}
		}

		/// <summary>
		/// The account a sign-in grants; null (the default) makes every sign-in answer cancelled.
		/// </summary>
		public static AccessToken account;

		public static readonly List<AppEvent> appEvents = new List<AppEvent>();

		public static readonly List<Purchase> purchases = new List<Purchase>();

		/// <summary>
		/// Every feed share made while signed in, in order.
		/// </summary>
		public static readonly List<Share> shares = new List<Share>();

		public static int activations;

		public static void Clear()
		{
			FB.IsInitialized = false;
			FB.AppId = null;
			account = null;
			AccessToken.CurrentAccessToken = null;
			appEvents.Clear();
			purchases.Clear();
			shares.Clear();
			activations = 0;
		}
	}
}
