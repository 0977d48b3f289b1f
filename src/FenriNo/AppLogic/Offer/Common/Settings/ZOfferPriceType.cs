using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
	/// <summary>
	/// What the player gives in return for an offer.
	/// </summary>
	public enum ZOfferPriceType
	{
		ShareFb,	// Share on facebook
		WatchAd,	// Watch 30 seconds Advertising
		WatchYoutube,  // Watch 30 seconds Youtube
		InApp,		// In-App purschase

	} // end of enum ZofferPriceType
} // end of namespace
