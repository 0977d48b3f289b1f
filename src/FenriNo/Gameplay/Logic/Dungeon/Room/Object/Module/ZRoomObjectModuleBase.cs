/*
 * Gives every module a fresh gameplay id and an attach/detach contract. The generic subclass
 * stores the owner typed as TEntity and forwards both calls to overridable DoAttach/DoDetach
 * hooks.
 */
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{

	public abstract class ZRoomObjectModuleBase
	{

		private ZGameplayId _id;

		public ZRoomObjectModuleBase()
		{
			_id = ZGameplayId.newId;
		}

		public abstract void Attach(ZRoomObject roomObject);
		public abstract void Detach(ZRoomObject roomObject);

	}

	public abstract class ZRoomObjectModuleBase<TEntity> : ZRoomObjectModuleBase where TEntity : ZRoomObject
	{

		private TEntity _roomObject;
		protected TEntity roomObject
		{
			get
			{
				return _roomObject;
			}
		}

		public override void Attach(ZRoomObject roomObject)
		{
			// Throws an invalid-cast exception if the object is not a TEntity, so a module typed
			// to ZHero cannot be attached to another kind of object.
			_roomObject = (TEntity)roomObject;
			DoAttach(_roomObject);
		}

		public override void Detach(ZRoomObject roomObject)
		{
			// The owner is cleared before DoDetach runs, so overrides must use their parameter
			// rather than the roomObject property.
			_roomObject = default(TEntity);
			DoDetach((TEntity)roomObject);
		}

		protected virtual void DoAttach(TEntity roomObject) { }
		protected virtual void DoDetach(TEntity roomObject) { }
	}

}
