using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;
using UnityEngine;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
	/// <summary>
	/// The character prefab of each league, shown by a gate that opens in that league.
	/// </summary>
	[Serializable]
	public class ZLeagueCharacterDictionary : Dictionary<ZLeagueSettings.Type, GameObject>
	{
	}
}
