using System.Linq;
using JalriNor.Skeleton;
using Lean.Pool;
using UnityEngine;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// Makes the opponent's king of the result screen from the pool tagged with the opponent's id;
	/// an opponent with no king of his own (a player, a bot) gets the default king: the pool with
	/// no id, else the default pool.
	/// </summary>
	public class ZUiResultKingWidgetFactory : ZNewGlob<ZUiResultKingWidgetFactory>
	{
		[SerializeField]
		private LeanGameObjectPool _defaultPool;

		public ZUiResultKingWidget Spawn(string opponentId, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			ZUiResultKingWidgetPool[] pools = GetComponentsInChildren<ZUiResultKingWidgetPool>(true);
			LeanGameObjectPool pool = pools.FirstOrDefault(x => x.tag == opponentId) ?? pools.FirstOrDefault(x => string.IsNullOrEmpty(x.tag));

			GameObject go = (pool ?? _defaultPool).Spawn(position, rotation, parent);
			return go.GetComponent<ZUiResultKingWidget>();
		}

		/// <summary>
		/// Gives the king back to the pool that made him.
		/// </summary>
		public void DeSpawn(ZUiResultKingWidget widget)
		{
			LeanGameObjectPool pool = LeanGameObjectPool.FindPoolByClone(widget.gameObject);
			if (pool != null)
			{
				pool.Despawn(widget.gameObject);
			}
		}
	}
}
