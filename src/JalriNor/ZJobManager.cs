using JalriNor.Skeleton;

namespace JalriNor
{
	/// <summary>
	/// The component every job's coroutines run on.
	/// </summary>
	public class ZJobManager : ZNewGlob<ZJobManager>
	{
	}
}
