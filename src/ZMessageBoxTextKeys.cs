/// <summary>
/// Holds the default title and message strings for a message box.
/// </summary>
public static class ZMessageBoxTextKeys
{
    public const string titleDefault = "message_box_title_default";
    public const string messageDefault = "message_box_message_default";
}
