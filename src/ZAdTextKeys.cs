/// <summary>
/// String keys for the header and text of a video ad load error popup.
/// </summary>
public static class ZAdTextKeys
{
	public const string videoAdLoadErrorPopupHeader = "video_ad_error_header";
	public const string videoAdLoadErrorPopupText = "video_ad_error_text";
}
