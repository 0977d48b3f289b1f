// Stand-in for the localisation plug-in's term table (I2.Loc.LocalizationManager). The terms and their
// texts are read once from the plain data file Localization.json in the resources folder (a JSON object of
// term -> text); GetTranslation answers a term's text, or the term itself when the file lacks it.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public const string resourceName = "Localization";

		private static Dictionary<string, string> _terms;

		public static string GetTranslation(string Term)
		{
			if (_terms == null)
			{
				_terms = LoadTerms();
			}
			string text;
			return Term != null && _terms.TryGetValue(Term, out text) ? text : Term;
		}

		private static Dictionary<string, string> LoadTerms()
		{
			TextAsset asset = Resources.Load<TextAsset>(resourceName);
			if (asset == null)
			{
				return new Dictionary<string, string>();
			}
			return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>();
		}
	}
}
