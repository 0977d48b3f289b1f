using I2.Loc;

namespace JalriNor.Localization
{
	/// <summary>
	/// The parameters of the Localize text beside it: SetValue fills a {[name]} of the term's text
	/// and shows the text again.
	/// </summary>
	public class ZLocalizationParams : LocalizationParamsManager
	{
		public void SetValue(string name, string value)
		{
			SetParameterValue(name, value);
		}
	}
}
