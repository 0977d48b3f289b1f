using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A value on a scale from minValue to maxValue, drawn as the filled part of the scale. A value
	/// off the scale is held at its end.
	/// </summary>
	public class ZUiChartWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Image _fillImage;
		[SerializeField]
		private float _minValue = 0f;
		[SerializeField]
		private float _maxValue = 1f;

		private float _value;

		public float value
		{
			get { return _value; }
			set
			{
				_value = Mathf.Clamp(value, _minValue, Mathf.Max(_minValue, _maxValue));
				UpdateFill();
			}
		}

		public float minValue
		{
			get { return _minValue; }
		}

		public float maxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				this.value = _value;
			}
		}

		private void UpdateFill()
		{
			float range = _maxValue - _minValue;
			_fillImage.fillAmount = range > 0f ? (_value - _minValue) / range : 0f;
		}
	}
}
