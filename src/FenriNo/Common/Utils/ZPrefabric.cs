using System;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Pve.Client.Ui;

namespace FenriNo.Common.Utils
{
    /// <summary>
    /// Spawns the map's prefabs through Lean pools kept by prefab name in _poolsDict (a subclass
    /// fills it in DoLoad). The pieces of a PvE location are named after the location id:
    /// "{id}_map", "{id}_gate" and the level items "{id}_item_1", "{id}_item_2" …, used in turn
    /// (the counter starts again at ResetLocationTypeCounter); the king castle is "king_castle".
    /// A name no pool holds gets a pool whose prefab is a blank object carrying the widget that
    /// piece needs.
    /// </summary>
    public class ZPrefabric : ZNewGlob<ZPrefabric>
    {
        protected Dictionary<string, LeanGameObjectPool> _poolsDict = new Dictionary<string, LeanGameObjectPool>();

        private int _locationTypeCounter;

        #region Public methods

        public GameObject GetObject(GameObject prefab, Transform parent)
        {
            LeanGameObjectPool pool;
            if (!_poolsDict.TryGetValue(prefab.name, out pool))
            {
                pool = CreatePool(prefab.name, prefab);
            }

            return pool.Spawn(Vector3.zero, Quaternion.identity, parent);
        }

        public void ResetLocationTypeCounter()
        {
            _locationTypeCounter = 0;
        }

        public GameObject GetLocationMapObject(string idLocation, Transform parent)
        {
            return Spawn(idLocation + "_map", null, parent);
        }

        /// <summary>
        /// The next level item of the location; after the last item prefab of the location the
        /// first comes again.
        /// </summary>
        public GameObject GetNextLocationObject(string idLocation, Transform parent)
        {
            _locationTypeCounter++;
            if (!_poolsDict.ContainsKey(LocationItemName(idLocation, _locationTypeCounter)) &&
                _poolsDict.ContainsKey(LocationItemName(idLocation, 1)))
            {
                _locationTypeCounter = 1;
            }

            return Spawn(LocationItemName(idLocation, _locationTypeCounter), typeof(ZUiPveLocationItemWidget), parent);
        }

        public GameObject GetLocationKingCastleObject(Transform parent)
        {
            return Spawn("king_castle", typeof(ZUiPveKingCastleWidget), parent);
        }

        public GameObject GetLocationGateObject(string idLocation, Transform parent)
        {
            return Spawn(idLocation + "_gate", typeof(ZUiPveGateWidget), parent);
        }

        public void DropObject(GameObject goToDrop)
        {
            LeanGameObjectPool pool = LeanGameObjectPool.FindPoolByClone(goToDrop);
            if (pool != null)
            {
                pool.Despawn(goToDrop);
            }
        }

        #endregion

        #region Private methods

        private static string LocationItemName(string idLocation, int index)
        {
            return string.Format("{0}_item_{1}", idLocation, index);
        }

        private GameObject Spawn(string prefabName, Type widgetType, Transform parent)
        {
            LeanGameObjectPool pool;
            if (!_poolsDict.TryGetValue(prefabName, out pool))
            {
                GameObject prefab = new GameObject(prefabName);
                prefab.SetActive(false);
                if (widgetType != null)
                {
                    prefab.AddComponent(widgetType);
                }
                prefab.transform.SetParent(transform, false);
                pool = CreatePool(prefabName, prefab);
            }

            return pool.Spawn(Vector3.zero, Quaternion.identity, parent);
        }

        private LeanGameObjectPool CreatePool(string prefabName, GameObject prefab)
        {
            GameObject poolObject = new GameObject(prefabName + "Pool");
            poolObject.transform.SetParent(transform, false);

            LeanGameObjectPool pool = poolObject.AddComponent<LeanGameObjectPool>();
            if (pool.Prefab != null && pool.Prefab != prefab)
            {
                Destroy(pool.Prefab);
            }
            pool.Prefab = prefab;
            _poolsDict[prefabName] = pool;

            return pool;
        }

        #endregion
    }
}
