using System.Linq;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// The attacks on the player's dungeon while away, shown with the next lobby: how many, the
	/// gold and the orbs they stole. Its button hides it with no context, so the lobby's shows
	/// after it go on.
	/// </summary>
	public class ZUiDefenceResultSimplePopupController : ZUiBaseWidget
	{
		[SerializeField]
		private Text _attacksText;

		[SerializeField]
		private Text _goldText;

		[SerializeField]
		private Text _orbsText;

		protected override void DoWillShow(object context)
		{
			var results = context as ZProfileDataDefenceDungeonResult[] ?? new ZProfileDataDefenceDungeonResult[0];
			_attacksText.text = ZMenuUtils.GetString(results.Length);
			_goldText.text = ZMenuUtils.GetString(results.Sum(x => x.stolenGold));
			_orbsText.text = ZMenuUtils.GetString(results.Sum(x => x.stolenOrb));
		}

		public void OnOkButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.TryHidePopup("defence_result_simple_popup");
		}
	}
}
