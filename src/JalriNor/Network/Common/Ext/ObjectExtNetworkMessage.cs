namespace JalriNor.Network.Common.Ext
{
	using Protocol;

	/// <summary>
	/// Extension for Object telling network message kinds apart.
	/// </summary>
	public static class ObjectExtNetworkMessage
	{
		/// <summary>
		/// Requests are the messages a server answers.
		/// </summary>
		public static bool IsNetworkRequestType(this object message)
		{
			return message is ZProtocolRequest;
		}
	}
}
