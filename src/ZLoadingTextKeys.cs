/// <summary>
/// Holds the connecting and loading status text strings.
/// </summary>
public static class ZLoadingTextKeys
{
    public const string connectingText = "connecting_text";
    public const string loadingText = "loading_text";
}
