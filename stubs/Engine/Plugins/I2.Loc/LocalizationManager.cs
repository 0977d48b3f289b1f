// Stand-in for the localisation plug-in's term table (I2.Loc.LocalizationManager). The terms and their
// texts come from the plain data file Localization.json in the resources folder (a JSON object of
// term -> text), read again whenever the engine's resources hand back another file; GetTranslation answers
// a term's text, or the term itself when there is no file or the file lacks it.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public const string resourceName = "Localization";

		private static TextAsset _source;
		private static Dictionary<string, string> _terms = new Dictionary<string, string>();

		public static string GetTranslation(string Term)
		{
			TextAsset asset = Resources.Load<TextAsset>(resourceName);
			if (!ReferenceEquals(asset, _source))
			{
				_source = asset;
				_terms = asset == null ? new Dictionary<string, string>()
					: JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>();
			}
			string text;
			return Term != null && _terms.TryGetValue(Term, out text) ? text : Term;
		}
	}
}
