using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Common.Serialization;
using JalriNor.Network.Common.Serialization.Binary;
using JalriNor.Network.Common.Serialization.Json;
using JalriNor.Network.Common.Serialization.Protobuf;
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

        [Fact]
        public void BinarySerializerTurnsAMessageIntoBytesAndBack()
        {
            AssertRoundTrip(new ZBinaryMessageSerializer());
        }

        [Fact]
        public void ProtobufSerializerTurnsAMessageIntoBytesAndBack()
        {
            AssertRoundTrip(new ZProtobufMessageSerializer());
        }

        [Fact]
        public void ProtobufSerializerRefusesAMessageTypeItWasNotPreparedFor()
        {
            var serializer = new ZProtobufMessageSerializer();

            Assert.ThrowsAny<System.Exception>(() => serializer.Serialize(new ZClientCheckAppVersionRequest { version = "1.0" }));
        }

        private static void AssertRoundTrip(ZIMessageSerializer serializer)
        {
            serializer.PrepareSerialization(typeof(ZServerCheckAppVersionResponse));
            var message = new ZServerCheckAppVersionResponse
            {
                transactionId = 7,
                ansCode = ZServerCheckAppVersionResponse.AnsCode.needUpdate,
                errorMessage = "version 0.9 is too old"
            };

            var back = (ZServerCheckAppVersionResponse)serializer.Deserialize(serializer.Serialize(message));

            Assert.Equal(message, back);
            Assert.NotSame(message, back);
            Assert.True(back.ansCode == ZServerCheckAppVersionResponse.AnsCode.needUpdate);
        }
    }
}
