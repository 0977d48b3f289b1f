using FenriNo.Skeleton.Messages;

namespace FenriNo.Skeleton.Commands
{
	/// <summary>
	/// A request to change something, published on a command bus.
	/// </summary>
	public interface ZICommand : ZIMessage
	{
	}
}
