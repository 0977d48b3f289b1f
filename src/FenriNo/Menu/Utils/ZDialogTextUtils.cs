using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace FenriNo.Menu.Utils
{
	/// <summary>
	/// The dialogs and tooltips of the tutorial and the leagues, from the dialog list that ships
	/// in the resources folder (ui/dialogs): for a dialog its phrases, each a title term, a message
	/// term and the person speaking; for a tooltip its message term.
	/// </summary>
	public static class ZDialogTextUtils
	{
		public const string dialogListPath = "ui/dialogs";

		[Serializable]
		public class ZTutorialPhrase
		{
			public string person;
			public string title;
			public string message;
		}

		private class DialogList
		{
			public Dictionary<string, List<ZTutorialPhrase>> dialogs = new Dictionary<string, List<ZTutorialPhrase>>();
			public Dictionary<string, string> tooltips = new Dictionary<string, string>();
		}

		private static DialogList _list;

		private static DialogList list
		{
			get
			{
				if (_list == null)
				{
					TextAsset asset = Resources.Load<TextAsset>(dialogListPath);
					if (asset == null)
					{
						throw new InvalidOperationException("The dialog list " + dialogListPath + " is missing from the resources.");
					}

					_list = JsonConvert.DeserializeObject<DialogList>(asset.text);
				}

				return _list;
			}
		}

		/// <summary>
		/// The phrases of the dialog, in the order they are said.
		/// </summary>
		public static List<ZTutorialPhrase> GetDialogPhrases(string dialogId)
		{
			List<ZTutorialPhrase> phrases;
			if (!list.dialogs.TryGetValue(dialogId, out phrases) || phrases.Count == 0)
			{
				throw new KeyNotFoundException("No dialog " + dialogId + " in the dialog list.");
			}

			return phrases;
		}

		/// <summary>
		/// The message term of the tooltip; a tooltip the list does not hold shows its id.
		/// </summary>
		public static string GetTooltipText(string tooltipId)
		{
			string term;
			return list.tooltips.TryGetValue(tooltipId, out term) ? term : tooltipId;
		}
	}
}
