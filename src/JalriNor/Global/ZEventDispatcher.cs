namespace JalriNor.Global
{
	using Skeleton;

	/// <summary>
	/// The one object through which code that is not an engine object takes part in object events:
	/// it subscribes to events by name and stands as the sender of events no object owns.
	/// </summary>
	public class ZEventDispatcher : ZNewGlob<ZEventDispatcher>
	{
		public void Subscribe(string eventName, ZEventEntry.EventDelegate handler)
		{
			this.SubscribeEvent(eventName, handler);
		}
	}
}
