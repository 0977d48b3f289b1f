/*
 * Hands out reward widgets from pools chosen by reward name and size. DoLoad gathers the pools
 * found under this object. GetPoolBySize picks the first pool whose name and size both match.
 * Spawn and Despawn go through that pool and reset the widget's RectTransform so it fills its
 * parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
	public class ZUiRewardFactory : ZNewGlob<ZUiRewardFactory>
	{
		[SerializeField]
		private List<ZUiRewardWidgetPool> _pools;

		protected override void DoLoad()
		{
			// Passing true also finds inactive children. The Contains check stops pools already
			// listed in the inspector from being added twice.
			ZUiRewardWidgetPool[] componentsInChildren = GetComponentsInChildren<ZUiRewardWidgetPool>(true);
			foreach (ZUiRewardWidgetPool item in componentsInChildren)
			{
				if (!_pools.Contains(item))
				{
					_pools.Add(item);
				}
			}
		}

		public ZUiRewardWidget Spawn(ZRewardBaseSettings settings, ZUiObjectSize size, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			GameObject gameObject = GetPoolBySize(settings, size).Spawn(position, rotation, parent);
			RectTransform component = gameObject.GetComponent<RectTransform>();
			// Anchors at 0 and 1 with zero offsets stretch the widget to cover its parent exactly,
			// whatever size it had before.
			component.anchorMin = new Vector2(0f, 0f);
			component.anchorMax = new Vector2(1f, 1f);
			component.pivot = new Vector2(0.5f, 0.5f);
			component.offsetMin = Vector2.zero;
			component.offsetMax = Vector2.zero;
			return gameObject.GetComponent<ZUiRewardWidget>();
		}

		public void Despawn(ZUiRewardWidget widget, ZUiObjectSize size)
		{
			GetPoolBySize(widget.settings, size).Despawn(widget.gameObject, 0f);
			RectTransform component = widget.GetComponent<RectTransform>();
			component.anchorMin = new Vector2(0f, 0f);
			component.anchorMax = new Vector2(1f, 1f);
			component.pivot = new Vector2(0.5f, 0.5f);
			component.offsetMin = Vector2.zero;
			component.offsetMax = Vector2.zero;
		}

		private Lean.Pool.LeanGameObjectPool GetPoolBySize(ZRewardBaseSettings settings, ZUiObjectSize size)
		{
			string rewardName = ZRewardSettingsFactory.GetName(settings);
			// A pool must exist for every name and size pair requested. With no match, Find
			// returns null.
			return _pools.Find((ZUiRewardWidgetPool x) => x.targetObjectSize == size && rewardName == x.rewardName);
		}
	}
}
