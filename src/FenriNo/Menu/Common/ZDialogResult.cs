namespace FenriNo.Menu.Common
{
	/// <summary>
	/// The button a message box was closed with. Cancel also stands for a box closed without an
	/// answer.
	/// </summary>
	public enum ZDialogResult
	{
		Cancel,
		Ok,
		Yes,
		No,
		Retry
	}
}
