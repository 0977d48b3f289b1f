namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A widget that refreshes what it shows from the current state when asked.
	/// </summary>
	public interface ZIUpdatable
	{
		void UpdateState();
	}
}
