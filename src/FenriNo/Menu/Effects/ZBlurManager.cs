using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Effects
{
	/// <summary>
	/// Blurs views behind a popup. Each widget gets a blur switcher on its game object; enables
	/// and disables of one widget are counted by its switcher, so that the blur goes only when
	/// every popup that asked for it has let it go. A null widget (no screen shown) is skipped.
	/// </summary>
	public class ZBlurManager : ZNewGlob<ZBlurManager>
	{
		/// <summary>
		/// Enables not yet disabled, by switcher.
		/// </summary>
		private readonly Dictionary<ZBlurSwitcher, int> _enables = new Dictionary<ZBlurSwitcher, int>();

		public void EnableBlur(ZUiBaseWidget widget)
		{
			ZBlurSwitcher switcher = GetSwitcher(widget);
			if (switcher != null)
			{
				_enables[switcher]++;
				switcher.EnableBlur();
			}
		}

		public void EnableBlur(IEnumerable<ZUiBaseWidget> widgets)
		{
			foreach (ZUiBaseWidget widget in widgets.ToArray())
			{
				EnableBlur(widget);
			}
		}

		public void DisableBlur(ZUiBaseWidget widget)
		{
			ZBlurSwitcher switcher = GetSwitcher(widget);
			if (switcher != null)
			{
				_enables[switcher] = Mathf.Max(_enables[switcher] - 1, 0);
				switcher.DisableBlur();
			}
		}

		public void DisableBlur(IEnumerable<ZUiBaseWidget> widgets)
		{
			foreach (ZUiBaseWidget widget in widgets.ToArray())
			{
				DisableBlur(widget);
			}
		}

		/// <summary>
		/// Lifts every blur still on, whoever asked for it.
		/// </summary>
		public void TryDisableBlur()
		{
			foreach (ZBlurSwitcher switcher in _enables.Keys.ToArray())
			{
				if (switcher == null)
				{
					_enables.Remove(switcher);
					continue;
				}

				for (; _enables[switcher] > 0; _enables[switcher]--)
				{
					switcher.DisableBlur();
				}
			}
		}

		private ZBlurSwitcher GetSwitcher(ZUiBaseWidget widget)
		{
			if (widget == null)
			{
				return null;
			}

			ZBlurSwitcher switcher = widget.GetComponent<ZBlurSwitcher>();
			if (switcher == null)
			{
				BlurOptimized effect = widget.GetComponent<BlurOptimized>() ?? widget.gameObject.AddComponent<BlurOptimized>();
				effect.enabled = false;
				switcher = widget.gameObject.AddComponent<ZBlurSwitcher>();
			}

			if (!_enables.ContainsKey(switcher))
			{
				_enables.Add(switcher, 0);
			}

			return switcher;
		}
	}
}
