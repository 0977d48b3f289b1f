namespace FenriNo.Menu.Utils
{
	public static class ZProcessExt
	{
		/// <summary>
		/// Ends the process if it is running; a process that never began is left as it is.
		/// </summary>
		public static void TryEnd(this ZIProcess process)
		{
			if (process.isBegun)
			{
				process.End();
			}
		}
	}
}
