namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// Something that runs between Begin and End (a timer).
	/// </summary>
	public interface ZIProcess
	{
		bool isBegun { get; }

		void Begin();

		void End();
	}
}
