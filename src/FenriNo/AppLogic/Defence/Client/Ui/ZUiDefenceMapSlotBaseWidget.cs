using FenriNo.Menu.Widgets;
using JalriNor;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// A place on the workshop screen that holds defence maps. A dragged map asks the slot under
	/// it whether it takes the map, and then runs the slot's job that puts it there; the slot the
	/// map came from runs its job that lets the map go.
	/// </summary>
	public abstract class ZUiDefenceMapSlotBaseWidget : ZUiInteractableWidget
	{
		[UnityEngine.SerializeField] private UnityEngine.GameObject _content;

		/// <summary>
		/// The slot's content object, where the consumables a slot costs or gives fly from or to.
		/// </summary>
		public UnityEngine.GameObject content { get { return _content; } }

		public abstract bool CanSet(ZUiDefenceMapBaseWidget widget);

		public abstract ZIJob GetSetJob(ZUiDefenceMapBaseWidget widget);

		public abstract ZIJob GetResetJob();
	}
}
