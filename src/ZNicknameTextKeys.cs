/// <summary>
/// String keys for the enter-name popup: header, content, OK button and default nickname.
/// </summary>
public static class ZNicknameTextKeys
{
	public const string enterNamePopupHeaderText = "enter_name_popup_header";
	public const string enterNamePopupContentText = "enter_name_popup_content_text";
	public const string enterNamePopupOkButtonText = "enter_name_popup_button_ok";
	public const string enterNamePopupNicknameDefaultText = "enter_name_popup_nickname_default";
}
