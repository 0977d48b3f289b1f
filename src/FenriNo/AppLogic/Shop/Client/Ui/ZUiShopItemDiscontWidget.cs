using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// The sale badge of a shop tile: "-25%" for a discount of 0.25, hidden when there is none.
	/// </summary>
	public class ZUiShopItemDiscontWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Text _discontText;

		public void ApplySettings(float discont)
		{
			isVisible = discont > 0f;
			_discontText.text = string.Format("-{0}%", Mathf.RoundToInt(discont * 100f));
		}
	}
}
