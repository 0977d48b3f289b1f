using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.Utils
{
    /// <summary>
    /// Colors by key.
    /// </summary>
    [Serializable]
    public class StringColorDictionary : Dictionary<string, Color>
    {
    }
}
