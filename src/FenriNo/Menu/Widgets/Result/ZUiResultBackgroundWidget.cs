using JalriNor.Global;
using UnityEngine;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The result screen's backdrop: the plain one after exploring, the arena after a fight, whose
	/// totem stand holds one orb in the middle or two side by side.
	/// </summary>
	public class ZUiResultBackgroundWidget : ZUiBaseWidget
	{
		[SerializeField]
		private GameObject _exploreBackground;

		[SerializeField]
		private GameObject _fightBackground;

		[SerializeField]
		private GameObject _oneOrbStand;

		[SerializeField]
		private GameObject _twoOrbsStand;

		public void SetView(bool isFight, bool isOneOrb)
		{
			_exploreBackground.SetActive(!isFight);
			_fightBackground.SetActive(isFight);
			_oneOrbStand.SetActive(isFight && isOneOrb);
			_twoOrbsStand.SetActive(isFight && !isOneOrb);
		}
	}
}
