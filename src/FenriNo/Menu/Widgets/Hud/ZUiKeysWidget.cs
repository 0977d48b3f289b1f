/*
 * Shows the player's key count and keeps the value that was set.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets.Hud
{
	/// <summary>
	/// The player's keys.
	/// </summary>
	public class ZUiKeysWidget : ZUiBaseWidget, ZIValuable
	{
		[SerializeField]
		private Text _valueText;

		private float _value;

		public float value
		{
			get { return _value; }
			set
			{
				_value = value;
				// The cast truncates toward zero, so a value of 2.9 shows as 2 while _value keeps
				// 2.9.
				_valueText.text = ZMenuUtils.GetString((int)value);
			}
		}
	}
}
