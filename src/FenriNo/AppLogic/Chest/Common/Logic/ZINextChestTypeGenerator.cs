/*
 * Contract for a source of the next chest type, returned as a string.
 */
namespace FenriNo.AppLogic.Chest.Common.Logic
{
	public interface ZINextChestTypeGenerator
	{
		string Generate();
	}
}
