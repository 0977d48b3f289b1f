using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Common.Serialization;
using JalriNor.Network.Common.Serialization.Json;
using Xunit;

namespace FenriNo.Tests.Network
{
    public class ZMessageSerializerTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void JsonSerializerTurnsAMessageIntoBytesAndBack(bool compress)
        {
            ZIMessageSerializer serializer = new ZJsonMessageSerializer(compress);
            var message = new ZProtocolMessage { transactionId = 42 };

            byte[] bytes = serializer.Serialize(message);
            var back = (ZProtocolMessage)serializer.Deserialize(bytes);

            Assert.Equal(message, back);
            Assert.NotSame(message, back);
        }
    }
}
