/*
 * Abstract base for map settings with an id and a rarity, and a Clone that subclasses extend with
 * their own fields through a hook.
 */
using System;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public abstract class ZDefenceMapBaseSettings : ICloneable
    {
        public string id;
        public int rarity;

        /// <summary>
        /// Creates an instance of the runtime type through Activator, which needs a public
        /// parameterless constructor. It then copies id and rarity, with a null id becoming empty,
        /// and calls DoCloneMembers for subclass fields.
        /// </summary>
        public object Clone()
        {
            var clonedEntity = CreateInstanceForClone();
            CopyMembers(clonedEntity);
            return clonedEntity;
        }

        protected virtual ZDefenceMapBaseSettings CreateInstanceForClone()
        {
            return Activator.CreateInstance(GetType()) as ZDefenceMapBaseSettings;
        }

        protected virtual void DoCloneMembers(ZDefenceMapBaseSettings toObject)
        {
        }

        private void CopyMembers(ZDefenceMapBaseSettings toObject)
        {
            toObject.id = string.IsNullOrEmpty(id) ? string.Empty : string.Copy(id);
            toObject.rarity = rarity;

            DoCloneMembers(toObject);
        }
    }
}
