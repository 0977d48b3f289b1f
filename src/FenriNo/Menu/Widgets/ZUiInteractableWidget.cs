using JalriNor.Global;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A widget the player can act on. Interaction is on from the start; switching it goes
	/// through DoSetInteraction, where the subclass turns its buttons and drag handlers on or off.
	/// </summary>
	public class ZUiInteractableWidget : ZUiBaseWidget
	{
		private bool _isInteractable = true;

		public bool isInteractable
		{
			get { return _isInteractable; }
			set
			{
				_isInteractable = value;
				DoSetInteraction(value);
			}
		}

		protected virtual void DoSetInteraction(bool value)
		{
		}
	}
}
