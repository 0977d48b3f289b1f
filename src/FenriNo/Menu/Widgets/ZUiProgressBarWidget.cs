using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A bar filled to value, from 0 (empty) to 1 (full).
	/// </summary>
	public class ZUiProgressBarWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Image _fillImage;

		private float _value;

		public float value
		{
			get { return _value; }
			set
			{
				_value = Mathf.Clamp01(value);
				_fillImage.fillAmount = _value;
			}
		}
	}
}
