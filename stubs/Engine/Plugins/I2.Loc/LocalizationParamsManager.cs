// Stand-in for the localisation plug-in's parameter holder (I2.Loc.LocalizationParamsManager): named values
// that the Localize components on the same object put in place of {[name]} in their text.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public class LocalizationParamsManager : MonoBehaviour
	{
		private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

		public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
		{
			_params[ParamName] = ParamValue;
			if (localize)
			{
				foreach (Localize component in GetComponents<Localize>())
				{
					component.OnLocalize();
				}
			}
		}

		internal string ApplyParameters(string text)
		{
			foreach (KeyValuePair<string, string> param in _params)
			{
				text = text.Replace("{[" + param.Key + "]}", param.Value);
			}
			return text;
		}
	}
}
