using FenriNo.Skeleton.Messages;

namespace FenriNo.Skeleton.Events
{
	/// <summary>
	/// Handler of events of type TEvent.
	/// </summary>
	public interface ZIEventHandler<in TEvent> : ZIMessageHandler<TEvent>
	{
	}
}
