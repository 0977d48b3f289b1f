namespace FenriNo.Menu.Popups.Tutorial
{
	/// <summary>
	/// The persons who speak in dialogs: a phrase of the dialog list names one, and the portrait
	/// of that person shows with it.
	/// </summary>
	public static class ZUiPersonKey
	{
		public const string king = "king";
		public const string hero = "hero";
	}
}
