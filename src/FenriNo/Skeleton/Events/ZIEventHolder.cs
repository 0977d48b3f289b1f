using FenriNo.Skeleton.Messages;

namespace FenriNo.Skeleton.Events
{
	/// <summary>
	/// Keeps events for later, for example until a screen can show them.
	/// </summary>
	public interface ZIEventHolder<TEvent> : ZIMessageHolder<TEvent>, System.IDisposable
		where TEvent : ZIEvent
	{
	}
}
