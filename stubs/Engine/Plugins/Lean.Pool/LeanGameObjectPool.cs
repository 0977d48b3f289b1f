// Stand-in for the object-pool plug-in's pool component (Lean.Pool.LeanGameObjectPool): it keeps clones of
// its Prefab. Spawn takes back a despawned clone (or instantiates a new one), places and activates it;
// Despawn deactivates the clone and puts it back under the pool, at once or after a delay.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
	public class LeanGameObjectPool : MonoBehaviour
	{
		private static readonly Dictionary<GameObject, LeanGameObjectPool> _poolByClone = new Dictionary<GameObject, LeanGameObjectPool>();

		/// <summary>
		/// The object each clone copies.
		/// </summary>
		public GameObject Prefab;

		private readonly List<GameObject> _spawned = new List<GameObject>();
		private readonly Stack<GameObject> _despawned = new Stack<GameObject>();

		public static LeanGameObjectPool FindPoolByClone(GameObject clone)
		{
			LeanGameObjectPool pool;
			if (clone != null && _poolByClone.TryGetValue(clone, out pool) && pool != null)
			{
				return pool;
			}
			return null;
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent = null)
		{
			GameObject clone = null;
			// Clones destroyed by someone else while despawned are skipped.
			while (clone == null && _despawned.Count > 0)
			{
				clone = _despawned.Pop();
			}
			if (clone == null)
			{
				clone = Instantiate(Prefab, position, rotation, parent);
				_poolByClone[clone] = this;
			}
			else
			{
				clone.transform.SetParent(parent, false);
				clone.transform.position = position;
				clone.transform.rotation = rotation;
			}
			_spawned.Add(clone);
			clone.SetActive(true);
			return clone;
		}

		public void Despawn(GameObject clone, float t = 0f)
		{
			if (t > 0f)
			{
				StartCoroutine(CoDespawn(clone, t));
				return;
			}
			// A clone that is not spawned from this pool (or already despawned) is left as it is.
			if (!_spawned.Remove(clone))
			{
				return;
			}
			clone.SetActive(false);
			clone.transform.SetParent(transform, false);
			_despawned.Push(clone);
		}

		private IEnumerator CoDespawn(GameObject clone, float t)
		{
			yield return new WaitForSeconds(t);
			Despawn(clone);
		}

		private void OnDestroy()
		{
			foreach (GameObject clone in _spawned)
			{
				_poolByClone.Remove(clone);
			}
			foreach (GameObject clone in _despawned)
			{
				_poolByClone.Remove(clone);
			}
		}
	}
}
