// Part of the stand-in for the app store's billing plug-in (see Store): what a test sets and reads back. The
// catalog starts empty, every purchase answers unpaid, and only PayNext() lets the next purchase of a listed
// product answer paid. Clear() puts everything back.
using System.Collections.Generic;

namespace Billing
{
	public static class StoreStandIn
	{
		public static readonly Dictionary<string, StoreProduct> catalog = new Dictionary<string, StoreProduct>();

		/// <summary>
		/// Every product id a purchase was asked for, in order.
		/// </summary>
		public static readonly List<string> requests = new List<string>();

		internal static bool paysNext;

		/// <summary>
		/// Makes the next purchase of a product in the catalog answer paid. For tests only.
		/// </summary>
		public static void PayNext()
		{
			paysNext = true;
		}

		public static void Clear()
		{
			catalog.Clear();
			requests.Clear();
			paysNext = false;
		}
	}
}
