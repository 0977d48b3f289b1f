using JalriNor.Skeleton;

namespace JalriNor.Global
{
	/// <summary>
	/// Short ways to the singletons used most.
	/// </summary>
	public static class ZGlob
	{
		public static ZUiManager uiManager
		{
			get { return ZNewGlob<ZUiManager>.instance; }
		}
	}
}
