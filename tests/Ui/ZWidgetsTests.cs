/*
 * Tests the leaderboard put job over a local network transport, and the power-up widget's press
 * events. LocalTransport builds an inactive network object whose transport holds predefined
 * inputs: a connect response and the response the test passes in. It sets that transport as
 * current and only then activates the object. Each network test waits up to 600 frames for the
 * connection, then for the job to be fetched, and inspects what the transport recorded as sent.
 */
using System;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using JalriNor.Network.Client;
using JalriNor.Skeleton;
using FenriNo.Menu.Widgets.Hud;
using UnityEngine.EventSystems;
using JalriNor.Network.Common.Protocol.Connection;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Ui
{
    [Collection("EngineLoop")]
    public class ZWidgetsTests : IDisposable
    {
        /// <summary>
        /// The most frames a wait may run before it counts as failed.
        /// </summary>
        private const int _maxFrames = 600;

        public ZWidgetsTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void LeaderboardPutSendsThePlayersRowAndSucceedsOnOk()
        {
            var transport = LocalTransport(new ZServerPutResponse { ansCode = ZServerPutResponse.AnsCode.ok });
            // Connected first, so the job's request goes out over an open transport.
            Assert.True(EngineLoop.RunUntil(() => transport.isConnected, _maxFrames));

            var job = new ZJobLeaderboardPut(new ZLeaderboardUserInfo { userId = "u1", userName = "Anna", power = 42 });
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

            Assert.True(job.isSuccessful);
            // Sent messages are kept as children of output_history_container; client_put_request_0
            // is the first put request.
            var sent = transport.transform.Find("output_history_container/client_put_request_0");
            var request = (ZClientPutRequest)sent.GetComponent<ZNetworkMessageScript>().messageObject;
            Assert.Equal("u1", request.userInfo.userId);
            Assert.Equal(42, request.userInfo.power);
        }

        [Fact]
        public void LeaderboardPutWithoutAProfileSendsNothing()
        {
            var transport = LocalTransport(new ZServerPutResponse { ansCode = ZServerPutResponse.AnsCode.ok });
            Assert.True(EngineLoop.RunUntil(() => transport.isConnected, _maxFrames));

            // With no user info, the job fails and sends nothing, so no history child appears.
            var job = new ZJobLeaderboardPut(null);
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

            Assert.False(job.isSuccessful);
            Assert.Null(transport.transform.Find("output_history_container/client_put_request_0"));
        }

        [Fact]
        public void PowerUpPressStartsAndEndsOnlyWhileInteractable()
        {
            var widget = new GameObject("power_up").AddComponent<ZUiPowerUpWidget>();
            var pressed = new System.Collections.Generic.List<string>();
            widget.clickStarted += x => pressed.Add("started");
            widget.clickEnded += x => pressed.Add("ended");
            var pointer = new PointerEventData(null);

            // While not interactable, pressing and releasing raise neither event.
            widget.isInteractable = false;
            widget.OnPointerDown(pointer);
            widget.OnPointerUp(pointer);
            Assert.Empty(pressed);

            widget.isInteractable = true;
            widget.OnPointerDown(pointer);
            widget.OnPointerUp(pointer);
            // Once interactable, one press raises started and then ended, in that order.
            Assert.Equal(new[] { "started", "ended" }, pressed);
        }

        /// <summary>
        /// The network object with a local transport that accepts the connection and answers the
        /// given response.
        /// </summary>
        private static ZNetworkLocalTransport LocalTransport(object response)
        {
            var root = new GameObject("network");
            // Kept inactive while being built, so Unity runs the manager's and transport's Awake
            // and OnEnable only after the inputs and current transport are in place.
            root.SetActive(false);
            var manager = root.AddComponent<ZNetworkManager>();
            var transportObject = new GameObject("local_transport");
            transportObject.transform.SetParent(root.transform);
            var transport = transportObject.AddComponent<ZNetworkLocalTransport>();
            var input = new GameObject("predefined_input_container");
            input.transform.SetParent(transportObject.transform);
            AddInput(input.transform, "server_connect_response", new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok });
            // The response's child name is derived from its message type, matching the name the
            // transport looks up.
            AddInput(input.transform, ZNetworkUtility.MessageTypeToObjectName(response.GetType()), response);
            manager.currentTransport = transport;
            root.SetActive(true);
            return transport;
        }

        private static void AddInput(Transform container, string name, object message)
        {
            var input = new GameObject(name);
            input.transform.SetParent(container);
            // Each predefined input is a child object carrying its message object.
            input.AddComponent<ZNetworkMessageScriptObject>().messageObject = message;
        }
    }
}
