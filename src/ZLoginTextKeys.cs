/// <summary>
/// Holds the header and text strings for a profile save error.
/// </summary>
public static class ZLoginTextKeys
{
    public const string saveProfileErrorPopupHeader = "save_profile_error_header";
    public const string saveProfileErrorPopupText = "save_profile_error_text";
}
