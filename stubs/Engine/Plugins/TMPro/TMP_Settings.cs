// Stand-in for the text-rendering plug-in's settings (TMPro.TMP_Settings). The game calls only
// LoadDefaultSettings at start-up; the settings are loaded once and the same object is handed back after.
using UnityEngine;

namespace TMPro
{
	public class TMP_Settings : ScriptableObject
	{
		private static TMP_Settings _instance;

		public static TMP_Settings LoadDefaultSettings()
		{
			if (_instance == null)
			{
				_instance = CreateInstance<TMP_Settings>();
			}
			return _instance;
		}
	}
}
