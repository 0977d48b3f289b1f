using UnityEngine;

namespace FenriNo.Common.Utils
{
    /// <summary>
    /// Root folder of the files the game writes on the device (profiles, downloaded settings).
    /// </summary>
    public static class ZDataPathUtil
    {
        public static string dataPath { get { return Application.persistentDataPath; } }
    }
}
