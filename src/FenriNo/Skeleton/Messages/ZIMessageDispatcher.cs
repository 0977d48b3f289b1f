/*
 * Routes messages to handlers registered per message subtype. Publish takes one message of the
 * base type.
 */
namespace FenriNo.Skeleton.Messages
{
	public interface ZIMessageDispatcher<THandler, TMessage>
		where TMessage : ZIMessage
	{
		void RegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage;

		void UnRegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage;

		void Publish(TMessage message);
	}
}
