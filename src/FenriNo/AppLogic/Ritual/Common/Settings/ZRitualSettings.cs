/*
 * One ritual's duration and its gem count.
 */
using System;

namespace FenriNo.AppLogic.Ritual.Common.Settings
{
    [System.Serializable]
    public class ZRitualSettings
    {
        public TimeSpan duration;
        public int gems;
    }
}
