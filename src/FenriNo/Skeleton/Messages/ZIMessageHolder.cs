/*
 * Collection of messages that can be read all at once or filtered by subtype, and can be added to,
 * removed from or cleared.
 */
namespace FenriNo.Skeleton.Messages
{
	using System.Collections.Generic;

	public interface ZIMessageHolder<TMessage>
	{
		List<TMessage> GetAll();

        List<T> Get<T>() where T : TMessage;

		void Clear();

		void Add(TMessage message);

		bool Contains(TMessage message);

		void Remove(TMessage message);
    
        void RemoveAll<T>() where T : TMessage;
	}
}
