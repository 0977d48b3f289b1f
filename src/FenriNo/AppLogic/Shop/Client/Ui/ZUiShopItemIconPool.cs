using FenriNo.Common.Utils;
using UnityEngine;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// The icons of one shop item, tagged with the item's id.
	/// </summary>
	public class ZUiShopItemIconPool : ZTaggedPool
	{
		[SerializeField]
		private string _itemId;

		public override string tag
		{
			get { return _itemId; }
		}
	}
}
