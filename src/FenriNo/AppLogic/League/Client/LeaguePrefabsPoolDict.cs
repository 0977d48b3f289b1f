using System;
using System.Collections.Generic;
using Lean.Pool;

namespace FenriNo.AppLogic.League.Client
{
    /// <summary>
    /// The pool of each league prefab, by prefab key.
    /// </summary>
    [Serializable]
    public class LeaguePrefabsPoolDict : Dictionary<string, LeanGameObjectPool>
    {
    }
}
