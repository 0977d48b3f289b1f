/*
 * Base settings for room objects: an id, a position, a rotation and a list of component settings.
 * Clone gets a blank subclass instance from DoClone, copies the id and rotation, and clones the
 * position and each component into it. The lookup helpers search that component list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenriNo.Settings.Core;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Базовый класс всех объектов комнаты.
	/// </summary>
	[Serializable]
	public abstract class ZRoomObjectBaseSettings : ZIClonable<ZRoomObjectBaseSettings>
	{
		#region exposed fields
		public ZGameplayId id;
		public ZVector3 positionInRoom;
		public ZDirection rotation;

		public List<ZRoomObjectComponentSettings> components;
		#endregion

		#region class lifecycle
		/// <summary>
		/// Every instance, including each one DoClone creates, starts with a new id from
		/// ZGameplayId.newId, West rotation, zero position and an empty list; Clone then overwrites
		/// all four.
		/// </summary>
		public ZRoomObjectBaseSettings ()
		{
			id = ZGameplayId.newId;
			rotation = ZDirection.West;
			positionInRoom = ZVector3.zero;
			components = new List<ZRoomObjectComponentSettings> ();
		}
		#endregion

		#region ICloneable
		public ZRoomObjectBaseSettings Clone ()
		{
			var o = DoClone ();

			o.id = id;
			o.components.Clear ();

			foreach (var component in components)
			{
				o.components.Add (component.Clone ());
			}

			o.positionInRoom = positionInRoom.Clone ();
			o.rotation = this.rotation;

			return o;
		}
		#endregion


		#region exposed methods
		public TComponent GetComponent<TComponent> () where TComponent : ZRoomObjectComponentSettings
		{
			return (TComponent) components.Find (x => x is TComponent);
		}
		
		public ZRoomObjectComponentSettings GetComponent (Type type)
		{
			// Unlike the generic form, this matches only the exact runtime type, so subclasses of
			// type are skipped and null comes back.
			return components.Find (x => x.GetType () == type);
		}

		public TComponent[] GetAllComponents<TComponent> () where TComponent : ZRoomObjectComponentSettings
		{
			return components.FindAll (x => x is TComponent).Cast<TComponent> ().ToArray ();
		}
		#endregion

		protected abstract ZRoomObjectBaseSettings DoClone ();
	}
}
