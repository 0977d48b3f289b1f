/*
 * Fills the inherited pool dictionary with every LeanGameObjectPool found under this object, keyed
 * by the name of the prefab that pool spawns.
 */
using Lean.Pool;
using UnityEngine;
using FenriNo.Common.Utils;

namespace FenriNo.AppLogic.Pve.Client.Manager
{
    public class ZPvePrefabric : ZPrefabric
    {
        protected override void DoLoad()
        {
            foreach (var pool in GetComponentsInChildren<LeanGameObjectPool>())
            {
                _poolsDict.Add(pool.Prefab.name, pool);
            }
        }
    }
}
