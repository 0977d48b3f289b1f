/// <summary>
/// Holds the respin button text string for the result screen.
/// </summary>
public static class ZResultGameTextKeys
{
    public const string respinButtonText = "result_screen_respin_button_text";
}
