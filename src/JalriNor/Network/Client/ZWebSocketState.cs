namespace JalriNor.Network.Client
{
	/// <summary>
	/// State of a ZWebSocket, in the order of the websocket's own states.
	/// </summary>
	public enum ZWebSocketState
	{
		Connecting,
		Open,
		Closing,
		Closed
	}
}
