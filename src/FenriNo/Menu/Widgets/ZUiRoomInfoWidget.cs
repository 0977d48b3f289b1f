using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Settings.Dungeon;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// One room of a dungeon as a raider sees it: the gold and orbs it holds, how many monsters and
	/// obstacles guard it, and the defence map laid in it with the map's wear. A room with no map
	/// hides the map part.
	/// </summary>
	public class ZUiRoomInfoWidget : ZUiBaseWidget
	{
		[SerializeField]
		private Text _goldText;

		[SerializeField]
		private Text _orbsText;

		[SerializeField]
		private Text _monstersText;

		[SerializeField]
		private Text _obstaclesText;

		[SerializeField]
		private GameObject _mapContent;

		[SerializeField]
		private Text _mapDurabilityText;

		[SerializeField]
		private Image _mapDurabilityBar;

		[SerializeField]
		private ZUiRoomMonstersGroupWidget _monstersGroupPrefab;

		[SerializeField]
		private Transform _monstersGroupsContent;

		private readonly List<ZUiRoomMonstersGroupWidget> _monstersGroups = new List<ZUiRoomMonstersGroupWidget>();

		/// <summary>
		/// One group per monster type of the room last set, in the order of the room settings.
		/// </summary>
		public List<ZUiRoomMonstersGroupWidget> monstersGroups
		{
			get { return _monstersGroups; }
		}

		public void SetSettings(ZRoomSettingsDescription room, ZRoomExplorationSettings exploration, ZDefenceMapUnsealedSettings map)
		{
			_goldText.text = exploration.gold.GetString();
			_orbsText.text = exploration.orbs.GetString();
			_monstersText.text = room.monsters.Values.Sum().GetString();
			_obstaclesText.text = room.obstacles.Values.Sum().GetString();

			foreach (ZUiRoomMonstersGroupWidget group in _monstersGroups)
			{
				Destroy(group.gameObject);
			}

			_monstersGroups.Clear();
			foreach (KeyValuePair<string, int> monsters in room.monsters)
			{
				int level;
				exploration.monstersLevels.TryGetValue(monsters.Key, out level);
				ZUiRoomMonstersGroupWidget group = Instantiate(_monstersGroupPrefab, _monstersGroupsContent);
				group.gameObject.SetActive(true);
				group.SetGroup(monsters.Key, monsters.Value, level);
				_monstersGroups.Add(group);
			}

			_mapContent.SetActive(map != null);
			if (map != null)
			{
				_mapDurabilityText.text = string.Format("{0}/{1}", map.currentDurability, map.initialDurability);
				_mapDurabilityBar.fillAmount = map.initialDurability > 0
					? Mathf.Clamp01(map.currentDurability / (float)map.initialDurability)
					: 0f;
			}
		}
	}
}
