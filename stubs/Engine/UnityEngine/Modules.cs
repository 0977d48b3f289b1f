// Stand-in for engine namespaces that the game only names in `using` lines: UnityEngine.Assertions and
// UnityEngine.Timeline. Each holds the one type the engine's namespace is known by; the game calls none of their members.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

namespace UnityEngine.Timeline
{
	public class TimelineAsset : ScriptableObject
	{
	}
}
