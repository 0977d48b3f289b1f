/*
 * Abstract base for object components, where each subclass must provide its own Clone.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZRoomObjectComponentSettings : ZIClonable<ZRoomObjectComponentSettings>
    {
        #region ZIClonable implementation
        
        public abstract ZRoomObjectComponentSettings Clone();
        
        #endregion
    }
}
