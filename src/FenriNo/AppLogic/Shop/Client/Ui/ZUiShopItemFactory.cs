using FenriNo.AppLogic.Shop.Common.Settings;
using JalriNor.Skeleton;
using Lean.Pool;
using UnityEngine;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// Makes the shop's item tiles, each filled with its item, and takes them back.
	/// </summary>
	public class ZUiShopItemFactory : ZNewGlob<ZUiShopItemFactory>
	{
		[SerializeField]
		private LeanGameObjectPool _pool;

		public ZUiShopItemWidget Spawn(ZShopItemSettings settings, Transform parent)
		{
			var widget = _pool.Spawn(Vector3.zero, Quaternion.identity, parent).GetComponent<ZUiShopItemWidget>();
			widget.ApplySettings(settings);
			return widget;
		}

		public void Despawn(ZUiShopItemWidget widget)
		{
			_pool.Despawn(widget.gameObject);
		}
	}
}
