using JalriNor.Skeleton;

namespace JalriNor.Global
{
	/// <summary>
	/// Holds the rating prompt's state and actions (rater) for the game's rate-us jobs and popups.
	/// </summary>
	public class ZRateUsManager : ZNewGlob<ZRateUsManager>
	{
		private ZIRateUsCore _rater;

		public ZIRateUsCore rater
		{
			get { return _rater ?? (_rater = new ZRateUsCore()); }
		}
	}
}
