using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Menu.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// An unsealed defence map with the durability it has left, e.g. "3/5".
	/// </summary>
	public class ZUiDefenceMapUnsealedWidget : ZUiDefenceMapBaseWidget
	{
		[SerializeField]
		private Text _durabilityText;

		public void Init(ZDefenceMapUnsealedSettings map)
		{
			SetMap(map);
			_durabilityText.text = map != null
				? string.Format("{0}/{1}", map.currentDurability, map.initialDurability)
				: string.Empty;
		}
	}
}
