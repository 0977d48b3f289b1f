/*
 * Base for objects placed in a room: an id, a position, a rotation and a list of components that
 * subclasses fill in their constructors. Clone is a template: the subclass returns a fresh
 * instance from DoClone, and the base then copies the shared state over it. The component lookups
 * search that list by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZRoomObjectBaseSettings : ZIClonable<ZRoomObjectBaseSettings>
    {
        public ZGameplayId id;
        public ZVector3 positionInRoom;

        public ZDirection rotation;
        
        public List<ZRoomObjectComponentSettings> components;

        protected abstract ZRoomObjectBaseSettings DoClone();

        /// <summary>
        /// A new object gets a fresh id, faces Down, sits at zero and has an empty component list;
        /// subclass constructors run after this and add their defaults.
        /// </summary>
        public ZRoomObjectBaseSettings()
        {
            id = ZGameplayId.newId;
            rotation = ZDirection.Down;
            positionInRoom = ZVector3.zero;

            components = new List<ZRoomObjectComponentSettings>();
        }

        public ZRoomObjectBaseSettings Clone()
        {
            ZRoomObjectBaseSettings clone = DoClone();

            // Overwrites the new id made by the constructor, so a clone keeps the same id as its
            // source.
            clone.id = id;

            // The fresh instance already holds the default components added by its constructor;
            // clearing it first stops a clone from holding each kind twice.
            clone.components.Clear();
            foreach(var component in components)
            {
                clone.components.Add(component.Clone());
            }

           // The position is cloned rather than shared and must be non-null.
           clone.positionInRoom = positionInRoom.Clone();
           clone.rotation = rotation;
            return clone;
        }
		
		public TComponent GetComponent<TComponent>() where TComponent : ZRoomObjectComponentSettings
        {
            // Matches the first component that is TComponent or derives from it, in list order;
            // returns null when there is none.
            return (TComponent)components.Find(x => x is TComponent);
        }

        public ZRoomObjectComponentSettings GetComponent(Type type)
        {
            // Needs an exact runtime type match; a derived component does not match its base type
            // here.
            return components.Find(x => x.GetType() == type);
        }

        public TComponent[] GetAllComponents<TComponent>() where TComponent : ZRoomObjectComponentSettings
        {
           // Returns every matching component in list order, and an empty array when none match.
           return components.FindAll(x => x is TComponent).Cast<TComponent>().ToArray();
        }
    }
}
