using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// The monsters of one type that guard a room: how many there are and their level. An upgrade
	/// of that monster raises the level shown and plays the level-up action on the group.
	/// </summary>
	public class ZUiRoomMonstersGroupWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Text _countText;

		[SerializeField]
		private Text _levelText;

		/// <summary>
		/// The full type name of the monsters' settings, as the room settings key them.
		/// </summary>
		public string monsterType { get; private set; }

		public void SetGroup(string type, int count, int level)
		{
			monsterType = type;
			_countText.text = count.GetString();
			_levelText.text = level.GetString();
		}

		public void UpdateLevel(int level, ZAspectAction aspectAction, ZAction updateLevelAction)
		{
			_levelText.text = level.GetString();
			aspectAction.PlayAction(updateLevelAction, "target", gameObject);
		}
	}
}
