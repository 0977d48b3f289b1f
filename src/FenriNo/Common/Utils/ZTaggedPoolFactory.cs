using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenriNo.Common.Utils
{
	/// <summary>
	/// Spawns and takes back objects through the tagged pools under it, choosing the pool by tag.
	/// </summary>
	public class ZTaggedPoolFactory : MonoBehaviour
	{
		public GameObject Spawn(string tag, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			return GetPool(tag).Spawn(position, rotation, parent);
		}

		public void DeSpawn(string tag, GameObject target)
		{
			GetPool(tag).Despawn(target);
		}

		private ZTaggedPool GetPool(string tag)
		{
			ZTaggedPool pool = GetComponentsInChildren<ZTaggedPool>(true).FirstOrDefault(x => x.tag == tag);
			if (pool == null)
			{
				throw new KeyNotFoundException(name + " has no pool tagged " + tag);
			}

			return pool;
		}
	}
}
