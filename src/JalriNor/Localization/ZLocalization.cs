using System;
using I2.Loc;

namespace JalriNor.Localization
{
	/// <summary>
	/// Texts by term, from the same term table as the Localize components.
	/// </summary>
	public static class ZLocalization
	{
		/// <summary>
		/// Names the localization term of an enum member or a field.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
		public class TermAttribute : Attribute
		{
			public TermAttribute(string term)
			{
				this.term = term;
			}

			public string term { get; private set; }
		}

		/// <summary>
		/// Raised with the new language code when the language changes. The texts shipped with
		/// the game hold one language, so nothing changes it yet.
		/// </summary>
		public static event Action<string> eventLanguageChanged;

		/// <summary>
		/// The text of the term; a term without a text comes back as itself, so that it shows.
		/// </summary>
		public static string String(string term)
		{
			if (string.IsNullOrEmpty(term))
			{
				return string.Empty;
			}

			string text = LocalizationManager.GetTranslation(term);
			return string.IsNullOrEmpty(text) ? term : text;
		}
	}
}
