/*
 * Global that spawns league prefabs from Lean pools looked up by string key in a serialized
 * dictionary. Objects spawn at the origin with no rotation, parented either to the pool's own
 * transform or to a given parent. DropObject returns an object to whichever pool spawned it.
 */
using Lean.Pool;
using UnityEngine;
using JalriNor.Skeleton;
using JalriNor.Global;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.Common.Messaging;
using JalriNor;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.League.Client.Ui;

namespace FenriNo.AppLogic.League.Client
{
    /// <summary>
    /// Generate prefabs for League Feature
    /// </summary>
    public class ZLeaguePrefabric : ZNewGlob<ZLeaguePrefabric>
    {
        [SerializeField]
        private LeaguePrefabsPoolDict _poolsDict = null;

        public GameObject GetObject(string prefabKey)
        {
            // Without a parent argument, the spawned object is placed under the pool's own
            // transform.
            var obj = _poolsDict[prefabKey].Spawn(Vector3.zero, Quaternion.identity, _poolsDict[prefabKey].transform);

            return obj;
        }

        public GameObject GetObject(string prefabKey, Transform parent)
        {
            var obj = _poolsDict[prefabKey].Spawn(Vector3.zero, Quaternion.identity, parent);

            return obj;
        }

        public void DropObject(GameObject goToDrop)
        {
            // Objects that no pool reports as its clone are left untouched.
            LeanGameObjectPool pool = LeanGameObjectPool.FindPoolByClone(goToDrop);
            if (pool != null)
            {
                pool.Despawn(goToDrop);
            }
        }
    }
}
