namespace JalriNor.Network.Common.Const
{
	/// <summary>
	/// Control frames of the socket protocol. Each is a single byte, so a frame of one byte is never
	/// a message (serialized messages are at least 8 bytes long).
	/// </summary>
	public static class ZNetworkConst
	{
		public static readonly byte[] closeFrame = new byte[] { 0x08 };

		public static readonly byte[] pingFrame = new byte[] { 0x09 };

		public static readonly byte[] pongFrame = new byte[] { 0x0A };
	}
}
