using System.Linq;
using FenriNo.AppLogic.Shop.Common.Settings;
using JalriNor.Skeleton;
using Lean.Pool;
using UnityEngine;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// Makes the icon of a shop item from the pool tagged with the item's id, or from the default
	/// pool for an item with no icon of its own.
	/// </summary>
	public class ZUiShopItemIconFactory : ZNewGlob<ZUiShopItemIconFactory>
	{
		[SerializeField]
		private LeanGameObjectPool _defaultPool;

		public ZUiShopItemIconWidget Spawn(ZShopItemSettings settings, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			LeanGameObjectPool pool = GetComponentsInChildren<ZUiShopItemIconPool>(true)
				.FirstOrDefault(x => x.tag == settings.id);

			GameObject go = (pool ?? _defaultPool).Spawn(position, rotation, parent);
			return go.GetComponent<ZUiShopItemIconWidget>();
		}

		/// <summary>
		/// Gives the icon back to the pool that made it.
		/// </summary>
		public void Despawn(ZUiShopItemIconWidget widget)
		{
			LeanGameObjectPool pool = LeanGameObjectPool.FindPoolByClone(widget.gameObject);
			if (pool != null)
			{
				pool.Despawn(widget.gameObject);
			}
		}
	}
}
