/*
 * Fills a chest reward widget from its settings. Each optional part (particles, Spine skeleton,
 * icon set, count label) is updated only when its reference is assigned, so a prefab can leave any
 * of them out.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
	public class ZUiRewardChestWidget : ZUiRewardWidget<ZRewardChestSettings>
	{
		[SerializeField]
		private ZUiRewardChestParticlesWidget _chestParticlesWidget;

		[SerializeField]
		private SkeletonAnimator _skeletonAnimator;

		[SerializeField]
		private Text _countText;

		[SerializeField]
		private StringGameobjectDictionary _chestIconDictionary;

		protected override void DoSetup(ZRewardChestSettings reward, object context = null)
		{
			if (_chestParticlesWidget != null)
			{
				_chestParticlesWidget.Setup(reward.type);
			}
			if (_skeletonAnimator != null)
			{
				// Tutorial chests reuse the wooden and gold skins. A type that matches none of
				// these four branches keeps whatever skin the skeleton already had.
				if (reward.type == "wooden" || reward.type == "tutorial1" || reward.type == "tutorial2")
				{
					_skeletonAnimator.skeleton.SetSkin("box1");
				}
				if (reward.type == "gold" || reward.type == "tutorial3" || reward.type == "tutorial4")
				{
					_skeletonAnimator.skeleton.SetSkin("box2");
				}
				if (reward.type == "mystic")
				{
					_skeletonAnimator.skeleton.SetSkin("box3");
				}
				if (reward.type == "legendary")
				{
					_skeletonAnimator.skeleton.SetSkin("box4");
				}
			}
			if (_chestIconDictionary != null)
			{
				// Every icon is hidden first, so a reused pooled widget does not keep the previous
				// chest's icon. A type with no entry ends with no icon shown.
				foreach (KeyValuePair<string, GameObject> item in _chestIconDictionary)
				{
					item.Value.SetActive(false);
				}
				if (_chestIconDictionary.ContainsKey(reward.type))
				{
					_chestIconDictionary[reward.type].SetActive(true);
				}
			}
			if (_countText != null)
			{
				_countText.text = ZMenuUtils.GetString(reward.count);
			}
		}
	}
}
