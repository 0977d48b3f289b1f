using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// A defence map in an attack's result with the damage its room's guards dealt to the raider.
	/// Without a map it stays hidden.
	/// </summary>
	public class ZUiDefenceMapDamageWidget : ZUiBaseWidget
	{
		[SerializeField]
		private ZUiDefenceMapUnsealedWidget _mapWidget;

		[SerializeField]
		private Text _damageText;

		public void Setup(ZDefenceMapUnsealedSettings map, Dictionary<string, int> inflictedDamageObjects)
		{
			isVisible = map != null;
			_mapWidget.Init(map);
			_mapWidget.isInteractable = false;
			_damageText.text = (inflictedDamageObjects != null ? inflictedDamageObjects.Values.Sum() : 0).GetString();
		}

		public void Cleanup()
		{
			_mapWidget.Init(null);
			_damageText.text = string.Empty;
			isVisible = false;
		}
	}
}
