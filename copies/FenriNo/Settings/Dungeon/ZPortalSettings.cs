/*
 * Room object that derives straight from the room-object base, not an obstacle or decoration base,
 * and adds no fields; DoClone returns a blank instance.
 */
using System;

using FenriNo.Settings.Core;


namespace FenriNo.Settings.Dungeon
{
    /// <summary>
    /// Настройки препятствия "Порталы"
    /// </summary>
    [Serializable]
    public class ZPortalSettings : ZRoomObjectBaseSettings
    {
        #region overrides
        protected override ZRoomObjectBaseSettings DoClone()
        {
            return new ZPortalSettings();
        }
        #endregion
    }
}
