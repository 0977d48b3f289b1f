using JalriNor.Global;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// The picture of a shop item on its tile, made by the icon factory from the item's pool.
	/// </summary>
	public class ZUiShopItemIconWidget : ZUiBaseWidget
	{
	}
}
