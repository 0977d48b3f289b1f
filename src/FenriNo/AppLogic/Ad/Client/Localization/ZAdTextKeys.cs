/*
 * Holds two string constants naming the header and the text for a video ad load error.
 */
namespace FenriNo.AppLogic.Ad.Client.Localization
{
    public static class ZAdTextKeys
    {
        public const string videoAdLoadErrorPopupHeader = "video_ad_error_header";
        public const string videoAdLoadErrorPopupText = "video_ad_error_text";
    }
}
