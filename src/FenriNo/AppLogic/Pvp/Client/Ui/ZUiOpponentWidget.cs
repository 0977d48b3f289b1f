/*
 * Fills an opponent panel with the opponent's level, name and formatted power. It also shows the
 * player's share of the combined power as a chart value and as a whole percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay;

namespace FenriNo.AppLogic.Pvp.Client.Ui
{
	public class ZUiOpponentWidget : MonoBehaviour
	{
		[SerializeField]
		private Text _levelText;

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _powerValueText;

		[SerializeField]
		private ZUiChartWidget _chartWidget;

		[SerializeField]
		private Text _probabilityText;

		public void Setup(ZOpponentSettings settings, ZProfileDataRitual ritual)
		{
			_levelText.text = settings.level.ToString("D");
			_nameText.text = settings.name;
			_powerValueText.text = ZMenuUtils.GetString(settings.power);

			int ownPowerValue = ritual.GetPower();
			int opponentPowerValue = settings.power;

			// Share of combined power. Example: own 300 and opponent 100 give 300 / 400 = 0.75.
			// When own power is zero or negative, the share is 1.0.
			float ownPowerQuantity = ownPowerValue > 0 ? (float)ownPowerValue / (ownPowerValue + opponentPowerValue) : 1.0f;
			_chartWidget.value = ownPowerQuantity;

			// The cast truncates, so 0.666 shows as 66%.
			_probabilityText.text = $"{(int)(ownPowerQuantity * 100)}%";
		}
	}
}
