namespace JalriNor.Global
{
	/// <summary>
	/// One subscription to an object event: who subscribed and the handler to call.
	/// </summary>
	public class ZEventEntry
	{
		public delegate void EventDelegate(ZEventContext eventContext);

		public object subscriber { get; private set; }

		public EventDelegate handler { get; private set; }

		public ZEventEntry(object subscriber, EventDelegate handler)
		{
			this.subscriber = subscriber;
			this.handler = handler;
		}

		/// <summary>
		/// Delegates compare by target and method, so a new delegate made from the same method
		/// matches the one subscribed.
		/// </summary>
		public bool Matches(object otherSubscriber, EventDelegate otherHandler)
		{
			return ReferenceEquals(subscriber, otherSubscriber) && handler == otherHandler;
		}

		/// <summary>
		/// A subscriber that is an engine object counts as gone once it is destroyed.
		/// </summary>
		public bool isSubscriberAlive
		{
			get
			{
				var engineObject = subscriber as UnityEngine.Object;
				return ReferenceEquals(engineObject, null) || engineObject != null;
			}
		}
	}
}
