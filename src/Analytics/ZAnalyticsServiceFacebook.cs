/*
 * Sends analytics events to the Facebook SDK and activates the app once ZFacebookManager reports
 * Facebook initialized. Initialize activates at once or starts a coroutine that polls every 0.1
 * seconds until it can. TrackEvent logs each event as a Facebook app event.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriNor;
using JalriNor.Facebook;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace Analytics
{
    public class ZAnalyticsServiceFacebook : MonoBehaviour, ZIAnalyticsServiceInitialize, ZIAnalyticsServiceEventSender
	{
		public void Initialize()
		{
			if (ZNewGlob<ZFacebookManager>.instance.isFbInited)
			{
				FB.ActivateApp();
				return;
			}
			StartCoroutine(CoWaitForFBInit());
		}

		public string serviceKey { get { return "facebook"; } }

		public void TrackEvent(string eventName, Dictionary<string, object> eventParams)
		{
			if (eventName == "purchase_completed")
			{
				// These casts unbox, so the price must be stored as a boxed double; a missing key
				// or another numeric type throws.
				double productPrice = (double)eventParams[ZAnalyticsKey.paramProductPrice];
				string productCurrencyCode = (string)eventParams[ZAnalyticsKey.paramProductCurrencyCode];
				string productPackageName = (string)eventParams[ZAnalyticsKey.paramProductId];

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "mygame_packagename", productPackageName }
                };

                FB.LogPurchase((float)productPrice, productCurrencyCode, parameters);
            }
			// Purchases also reach this line, so they are logged twice: once as a purchase and
			// once as an app event.
			FB.LogAppEvent(eventName, null, eventParams);
        }

		private IEnumerator CoWaitForFBInit()
		{
			// The polling has no timeout and stops only if this component's coroutines stop.
			while (!ZNewGlob<ZFacebookManager>.instance.isFbInited)
				yield return new WaitForSeconds(0.1f);

			FB.ActivateApp();
		}
	}
}
