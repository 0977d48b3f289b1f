// Stand-in for the localisation plug-in's component (I2.Loc.Localize): it shows its term's text, with the
// parameters of the LocalizationParamsManager beside it filled in, in the Text on the same object. It
// localises when it is enabled and whenever its term is set. It brings along the Text it fills and a
// LocalizationParamsManager, as the game's objects hold them together (the game fetches the parameter
// holder from a Localize's object).
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[RequireComponent(typeof(Text), typeof(LocalizationParamsManager))]
	public class Localize : MonoBehaviour
	{
		[SerializeField]
		private string mTerm = string.Empty;

		public string Term
		{
			get { return mTerm; }
			set { SetTerm(value); }
		}

		public void SetTerm(string primary)
		{
			mTerm = primary;
			OnLocalize();
		}

		public void OnLocalize()
		{
			// Nothing is shown until a term is set, so the text the object was made with stays.
			if (string.IsNullOrEmpty(mTerm))
			{
				return;
			}
			string translation = LocalizationManager.GetTranslation(mTerm);
			foreach (LocalizationParamsManager paramsManager in GetComponents<LocalizationParamsManager>())
			{
				translation = paramsManager.ApplyParameters(translation);
			}
			Text target = GetComponent<Text>();
			if (target != null)
			{
				target.text = translation;
			}
		}

		private void OnEnable()
		{
			OnLocalize();
		}
	}
}
