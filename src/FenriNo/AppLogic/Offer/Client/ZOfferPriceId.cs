/*
 * String ids for offer prices: three named channels and five numbered purchase offers.
 * purchaseOffer1 to purchaseOffer5 hold offer_1 to offer_5.
 */
namespace FenriNo.AppLogic.Offer.Client
{
	public static class ZOfferPriceId
	{
		public const string facebook = "offer_facebook";
		public const string videoAd = "offer_video_ad";
		public const string youtube = "offer_youtube";
		public const string purchaseOffer1 = "offer_1";
		public const string purchaseOffer2 = "offer_2";
		public const string purchaseOffer3 = "offer_3";
		public const string purchaseOffer4 = "offer_4";
		public const string purchaseOffer5 = "offer_5";
	}
}
