namespace JalriNor.Global
{
	/// <summary>
	/// Root of a popup view. Popups are stacked over the shown screen in the order they are shown.
	/// </summary>
	public class ZUiPopup : ZUiBaseWidget
	{
		/// <summary>
		/// The object the popup was shown at (a tooltip's target), as given to ShowPopup.
		/// </summary>
		public object anchorWidget { get; set; }
	}
}
