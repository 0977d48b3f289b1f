/*
 * Handles one message type. It is contravariant, so a handler for a base message type also fits a
 * derived one.
 */
namespace FenriNo.Skeleton.Messages
{
	public interface ZIMessageHandler<in TMessage>
	{
		void Handle(TMessage message);
	}
}
