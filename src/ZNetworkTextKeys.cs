/// <summary>
/// Holds the header and text strings for a network connection error.
/// </summary>
public static class ZNetworkTextKeys
{
    public const string networkConnectioErrorPopupHeader = "network_connection_header";
    public const string networkConnectioErrorPopupText = "network_connection_text";
}
