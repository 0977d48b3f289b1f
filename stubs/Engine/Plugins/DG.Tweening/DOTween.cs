// Stand-in for the tweening plug-in (namespace DG.Tweening). Three game files import the namespace and
// none calls into it (the game's own actions do its tweening), so the stand-in holds only the plug-in's
// entry class, which gives the namespace its place.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
