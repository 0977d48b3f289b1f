namespace JalriNor.Global
{
	/// <summary>
	/// Root of a screen view. The UI manager shows one screen at a time, and with it the frames
	/// that the view list names for that screen.
	/// </summary>
	public class ZUiScreen : ZUiBaseWidget
	{
	}
}
