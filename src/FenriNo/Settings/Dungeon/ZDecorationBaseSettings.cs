/*
 * Abstract base for decoration objects; it adds no state.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZDecorationBaseSettings : ZRoomObjectBaseSettings
    {
        /// <summary>
        /// Re-declared as abstract, so every concrete decoration must return its own fresh
        /// instance.
        /// </summary>
        protected override abstract ZRoomObjectBaseSettings DoClone();
    }
}
