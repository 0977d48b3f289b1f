using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Network.Client.Ui
{
	/// <summary>
	/// Shows the request executing popup while at least one request (a purchase, an ad) runs.
	/// Starts and finishes are counted, so the popup goes with the last finish.
	/// </summary>
	public class ZUiRequestExecutingChecker : ZNewGlob<ZUiRequestExecutingChecker>
	{
		public const string requestExecutingPopup = "request_executing_popup";

		private int _executingCount;

		public void StartExecuting()
		{
			_executingCount++;
			if (_executingCount == 1)
			{
				ZNewGlob<ZUiManager>.instance.ShowPopup(requestExecutingPopup);
			}
		}

		public void FinishExecuting()
		{
			if (_executingCount == 0)
			{
				return;
			}

			_executingCount--;
			if (_executingCount == 0)
			{
				ZNewGlob<ZUiManager>.instance.TryHidePopup(requestExecutingPopup);
			}
		}
	}
}
