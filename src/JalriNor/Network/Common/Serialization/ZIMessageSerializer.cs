using System;

namespace JalriNor.Network.Common.Serialization
{
    /// <summary>
    /// Turns protocol messages into bytes and back. The transports hold one and the server uses the same.
    /// </summary>
    public interface ZIMessageSerializer
    {
        void Reset();

        void PrepareSerialization(Type type);

        byte[] Serialize(object message);

        object Deserialize(byte[] buffer, int size);

        object Deserialize(byte[] bytes);
    }
}
