using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Utils;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets.Hud
{
	/// <summary>
	/// The player's level, with the xp towards the next one as a chart.
	/// </summary>
	public class ZUiLevelWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Text _valueText;
		[SerializeField]
		private ZUiChartWidget _xpWidget;

		private float _value;

		public float value
		{
			get { return _value; }
			set
			{
				_value = value;
				_valueText.text = ZMenuUtils.GetString((int)value);
			}
		}

		public ZUiChartWidget xpWidget
		{
			get { return _xpWidget; }
		}
	}
}
