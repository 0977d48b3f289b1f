namespace FenriNo.Menu.Common
{
	/// <summary>
	/// The buttons a message box offers.
	/// </summary>
	public enum ZMessageBoxButtons
	{
		Ok,
		OkCancel,
		YesNo,
		Retry,
		RetryCancel
	}
}
