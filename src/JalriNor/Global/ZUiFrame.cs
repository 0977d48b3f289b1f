namespace JalriNor.Global
{
	/// <summary>
	/// Root of a frame view: a part of the UI (a HUD, a background) that stays up under popups
	/// while a screen that names it in the view list is shown.
	/// </summary>
	public class ZUiFrame : ZUiBaseWidget
	{
	}
}
