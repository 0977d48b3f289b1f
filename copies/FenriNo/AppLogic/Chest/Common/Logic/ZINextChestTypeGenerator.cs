/*
 * Contract for choosing the type name of the next chest.
 */
namespace FenriNo.AppLogic.Chest.Common.Logic
{
	public interface ZINextChestTypeGenerator
	{
		string Generate();
	}
}
