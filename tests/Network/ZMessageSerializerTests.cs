/*
 * Round-trips protocol messages through the JSON, binary and protobuf serializers behind the
 * shared ZIMessageSerializer interface, and checks which types each one refuses. The binary and
 * protobuf cases call PrepareSerialization with the root message type before serializing. The
 * protobuf case that skips this call shows that Serialize then throws. Each round trip asserts
 * Equal together with NotSame, so a fresh object must come back that the message type's own Equals
 * counts as equal.
 */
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
        /// <summary>
        /// Runs once without and once with compression, so both byte forms must decode back to the
        /// same message.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void JsonSerializerTurnsAMessageIntoBytesAndBack(bool compress)
        {
            ZIMessageSerializer serializer = new ZJsonMessageSerializer(compress);
            // Only transactionId is set; the fields left at their defaults must come back as
            // defaults too, or Equal fails.
            var message = new ZProtocolMessage { transactionId = 42 };

            byte[] bytes = serializer.Serialize(message);
            var back = (ZProtocolMessage)serializer.Deserialize(bytes);

            Assert.Equal(message, back);
            // Equal passes only by value here, because NotSame proves Deserialize built a new
            // object rather than returning the one passed in.
            Assert.NotSame(message, back);
        }

        /// <summary>
        /// A save carries events whose fields hold rewards of a derived type; a type that fits no
        /// field of a message is refused.
        /// </summary>
        [Fact]
        public void JsonSerializerReadsTheDerivedTypesOfAMessagesFieldsAndRefusesOthers()
        {
            ZIMessageSerializer serializer = new ZJsonMessageSerializer(false);
            var snapshot = new FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest.SaveSnapshot();
            // The rewards field is declared as the base reward type but holds a gem reward; the
            // read must rebuild the derived type, or the cast below throws.
            snapshot.events.Add(new FenriNo.AppLogic.League.Common.Profile.ZProfileEventLeagueRewardsConsumed
            {
                rewards = new FenriNo.AppLogic.Reward.Common.Settings.ZRewardBaseSettings[] { new FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGemSettings { value = 5 } }
            });
            var request = new FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest();
            request.snapshots.Add(snapshot);

            var back = (FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest)serializer.Deserialize(serializer.Serialize(request));

            var consumed = (FenriNo.AppLogic.League.Common.Profile.ZProfileEventLeagueRewardsConsumed)back.snapshots[0].events[0];
            Assert.Equal(5, ((FenriNo.AppLogic.Consumables.Common.Reward.ZRewardGemSettings)consumed.rewards[0]).value);
            // System.Random is no message type. ThrowsAny accepts an exception from either
            // Serialize or Deserialize, so it does not matter which of the two refuses it.
            Assert.ThrowsAny<System.Exception>(() => serializer.Deserialize(serializer.Serialize(new System.Random())));
        }

        [Fact]
        public void BinarySerializerTurnsAMessageIntoBytesAndBack()
        {
            AssertRoundTrip(new ZBinaryMessageSerializer());
        }

        /// <summary>
        /// A message's collections (a save's snapshots, a profile's grades) come back;
        /// a type that is neither a message type nor such a collection is refused.
        /// </summary>
        [Fact]
        public void BinarySerializerReadsAMessagesCollectionsAndRefusesOtherTypes()
        {
            ZIMessageSerializer serializer = new ZBinaryMessageSerializer();
            // Prepared only for the request type; the nested snapshot, profile data and grades
            // dictionary are reached through that one type.
            serializer.PrepareSerialization(typeof(FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest));
            var snapshot = new FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest.SaveSnapshot { profile = new FenriNo.AppLogic.Profile.Common.ZProfileData() };
            // A keyed entry inside nested profile data checks that dictionaries survive the binary
            // form.
            snapshot.profile.upgrades.grades["vader"] = 2;
            var request = new FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest();
            request.snapshots.Add(snapshot);

            var back = (FenriNo.AppLogic.Profile.Common.Protocol.V1.ZClientSaveProfileRequest)serializer.Deserialize(serializer.Serialize(request));

            Assert.Equal(2, back.snapshots[0].profile.upgrades.grades["vader"]);
            Assert.ThrowsAny<System.Exception>(() => serializer.Deserialize(serializer.Serialize(new System.Version(1, 2))));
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

            // No PrepareSerialization call was made on this instance, so this request type is
            // unknown to it and Serialize must throw.
            Assert.ThrowsAny<System.Exception>(() => serializer.Serialize(new ZClientCheckAppVersionRequest { version = "1.0" }));
        }

        /// <summary>
        /// The caller passes a fresh serializer; this helper prepares it for the response type
        /// before writing anything.
        /// </summary>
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
            // The enum field is also checked on its own, so a lost or reordered enum value shows
            // directly and not only through Equals.
            Assert.True(back.ansCode == ZServerCheckAppVersionResponse.AnsCode.needUpdate);
        }
    }
}
