/*
 * Builds an analytics parameter dictionary from an event context by copying each of its keys,
 * paired with the value GetValue returns for that key, and returns null rather than an empty
 * dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JalriNor.Global;
using UnityEngine;
using FenriNo.Settings;
using FenriNo.Menu.Screens;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Consumables.Common;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Pvp.Common;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Defence.Common;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Chest.Common.Settings;

namespace FenriNo.AppLogic.Analytics.Ext {
public static class ZEventContextExt {
	public static Dictionary<string, object> TryGetContextParams (this object obj, ZEventContext context) {
		var dict = new Dictionary<string, object> ();
		if (context.keys != null && context.keys.Count > 0) {
			foreach (string k in context.keys) {
				// Add throws if a key repeats, so context.keys must hold distinct keys.
				dict.Add (k, context.GetValue (k));
			}
		}

		// A null or empty key list leaves the dictionary empty, and callers then get null, so the
		// event is tracked without parameters.
		if (dict.Count <= 0) {
			dict = null;
		}

		return dict;
	}
}
}
