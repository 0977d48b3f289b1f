using FenriNo.Skeleton.Messages;

namespace FenriNo.Skeleton.Events
{
	/// <summary>
	/// Something that has happened, published on an event bus.
	/// </summary>
	public interface ZIEvent : ZIMessage
	{
	}
}
