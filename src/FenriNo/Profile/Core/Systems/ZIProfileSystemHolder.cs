/*
 * Gives access to profile systems by type or all together as an array.
 */
namespace FenriNo.Profile.Core.Systems
{
	public interface ZIProfileSystemHolder
	{
		TSystem GetSystem<TSystem>() where TSystem : ZProfileSystemBase;
	
		ZProfileSystemBase[] GetSystems();
	}
}
