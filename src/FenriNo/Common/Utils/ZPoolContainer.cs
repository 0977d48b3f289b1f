using System;
using System.Linq;
using Lean.Pool;
using UnityEngine;
using JalriNor.Skeleton;

namespace FenriNo.Common.Utils
{
	/// <summary>
	/// The pools of widgets that are spawned by type (the maps dragged on the defence screen). A
	/// pool is found among the container's children by the component its prefab carries; for a
	/// type no pool holds yet, a pool is made whose prefab is a blank object carrying that
	/// component.
	/// </summary>
	public class ZPoolContainer : ZNewGlob<ZPoolContainer>
	{
		public LeanGameObjectPool GetPool<T>() where T : Component
		{
			LeanGameObjectPool pool = GetComponentsInChildren<LeanGameObjectPool>(true)
				.FirstOrDefault(x => x.Prefab != null && x.Prefab.GetComponent<T>() != null);

			return pool ?? CreatePool(typeof(T));
		}

		private LeanGameObjectPool CreatePool(Type type)
		{
			GameObject poolObject = new GameObject(type.Name + "Pool");
			poolObject.transform.SetParent(transform, false);

			GameObject prefab = new GameObject(type.Name);
			prefab.SetActive(false);
			prefab.transform.SetParent(poolObject.transform, false);
			prefab.AddComponent(type);

			LeanGameObjectPool pool = poolObject.AddComponent<LeanGameObjectPool>();
			if (pool.Prefab != null)
			{
				Destroy(pool.Prefab);
			}

			pool.Prefab = prefab;
			return pool;
		}
	}
}
