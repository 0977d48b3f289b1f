/*
 * Fountain decoration that carries a fountain type in addition to the shared object state.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationFountainSettings : ZDecorationBaseSettings
    {
        public ZFountainType fountainType;

        /// <summary>
        /// Only fountainType is copied here; id, position, rotation and components are copied by
        /// the base Clone.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZDecorationFountainSettings
            {
                fountainType = fountainType,
            };
            return clone;
        }
    }
}
