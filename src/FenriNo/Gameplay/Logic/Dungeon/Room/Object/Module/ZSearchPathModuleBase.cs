/*
 * Base for modules that pick a target cell for a room object, given a context of type TContext.
 */
namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    public abstract class ZSearchPathModuleBase<TEntity,TContext> : ZRoomObjectModuleBase<TEntity>
        where TEntity : ZRoomObject
    {
        public abstract ZRoomCellBase FindTargetCell(TContext context);
    }
}
