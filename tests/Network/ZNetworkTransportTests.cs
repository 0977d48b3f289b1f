/*
 * Runs the network client against a ZGameServer started on a free loopback port, or against a
 * local transport that answers from scripted messages. Each request is a network job that is
 * scheduled and then pumped with EngineLoop.RunUntil until it is fetched, for at most _maxFrames
 * frames. Order matters: Begin resets and paces the loop, then the network config's server_url is
 * set, and only after that is the transport created. Its object is woken only when the root is
 * activated. Every server test calls Stop in finally. Stop resets the loop, which ends the
 * transport, then disposes the server and deletes its data folder.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using GameServer;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Network.Common.Protocol.Connection;
using JalriNor.Network.Service.SessionRecovery.Client;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Network
{
    [Collection("EngineLoop")]
    public class ZNetworkTransportTests
    {
        /// <summary>
        /// Frame cap for every RunUntil: a condition not met within it makes RunUntil false, so the
        /// assert fails instead of the test waiting forever.
        /// </summary>
        private const int _maxFrames = 600;

        [Fact]
        public void SocketTransportLogsInANewNameAndThenTheReturnedId()
        {
            var server = StartServer();
            try
            {
                var transport = ConnectSocketTransport(server.port);

                // A null id with a name creates a new profile; its returned id alone then logs
                // back into the same profile at the next call.
                var first = Login(transport, null, "Ayla");
                Assert.True(first.ansCode == ZServerLoginResponse.AnsCode.ok);
                Assert.Equal("Ayla", first.profileData.user.name);

                var again = Login(transport, first.profileData.id, null);
                Assert.True(again.ansCode == ZServerLoginResponse.AnsCode.ok);
                Assert.Equal(first.profileData.id, again.profileData.id);
                Assert.Equal("Ayla", again.profileData.user.name);
            }
            finally
            {
                Stop(server);
            }
        }

        /// <summary>
        /// An unknown id with no name, or no id with a name of only spaces: both get
        /// wrongParameters and no profile data.
        /// </summary>
        [Theory]
        [InlineData("no-such-id", null)]
        [InlineData(null, "  ")]
        public void ServerRefusesAnUnknownIdOrAnEmptyName(string userId, string userName)
        {
            var server = StartServer();
            try
            {
                var transport = ConnectSocketTransport(server.port);

                var answer = Login(transport, userId, userName);

                Assert.True(answer.ansCode == ZServerLoginResponse.AnsCode.wrongParameters);
                Assert.Null(answer.profileData);
            }
            finally
            {
                Stop(server);
            }
        }

        [Fact]
        public void LeaderboardListsThePutPlayersStrongestFirst()
        {
            var server = StartServer();
            try
            {
                var transport = ConnectSocketTransport(server.port);
                // Each player logs in first to get an id, and the put uses that id with the
                // player's power.
                foreach (var player in new[] { new { name = "Ayla", power = 5 }, new { name = "Bron", power = 9 } })
                {
                    var profile = Login(transport, null, player.name).profileData;
                    var put = new ZJobLeaderboardPut(new ZLeaderboardUserInfo { userId = profile.id, userName = player.name, power = player.power });
                    put.Schedule();
                    // Each put is awaited before the next player, so both entries are stored
                    // before the list request.
                    Assert.True(EngineLoop.RunUntil(() => put.isFetched, _maxFrames));
                    Assert.True(put.isSuccessful);
                }

                var list = new ZNetworkJobRequest<ZServerListResponse>(new ZClientListRequest { limit = 10 }, transport);
                list.Schedule();
                Assert.True(EngineLoop.RunUntil(() => list.isFetched, _maxFrames));

                // Bron (power 9) comes before Ayla (power 5); the limit of 10 leaves both in the
                // list.
                Assert.Equal(new[] { "Bron", "Ayla" }, list.ans.response.results.Select(entry => entry.userName));
            }
            finally
            {
                Stop(server);
            }
        }

        /// <summary>
        /// The server reads the shipped version settings, under which 1.0.0 is playable and 0.9.0
        /// needs an update.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", true)]
        [InlineData("0.9.0", false)]
        public void ServerAnswersTheVersionFromTheShippedVersionSettings(string version, bool playable)
        {
            var server = StartServer();
            try
            {
                var transport = ConnectSocketTransport(server.port);

                var job = new ZNetworkJobRequest<ZServerCheckAppVersionResponse>(new ZClientCheckAppVersionRequest { version = version }, transport);
                job.Schedule();
                Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

                var expected = playable ? ZServerCheckAppVersionResponse.AnsCode.playable : ZServerCheckAppVersionResponse.AnsCode.needUpdate;
                Assert.True(job.ans.response.ansCode == expected);
            }
            finally
            {
                Stop(server);
            }
        }

        [Fact]
        public void LocalTransportAnswersARequestFromItsPredefinedInput()
        {
            Begin();
            // The local transport sends nothing out: its answers are the children of
            // predefined_input_container, each holding a message object.
            var transport = CreateTransport<ZNetworkLocalTransport>(predefinedInput =>
            {
                // The connect answer is what lets isConnected become true in the wait below.
                AddInput<ZNetworkMessageScriptObject>(predefinedInput, "server_connect_response",
                    new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok });
                AddInput<ZServerCheckAppVersionResponseScript>(predefinedInput, "server_check_app_version_response",
                    new ZServerCheckAppVersionResponse { ansCode = ZServerCheckAppVersionResponse.AnsCode.needUpdate });
            });
            Assert.True(EngineLoop.RunUntil(() => transport.isConnected, _maxFrames));

            var job = new ZNetworkJobRequest<ZServerCheckAppVersionResponse>(new ZClientCheckAppVersionRequest { version = "0.1" }, transport);
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

            Assert.True(job.isSuccessful);
            Assert.True(job.ans.response.ansCode == ZServerCheckAppVersionResponse.AnsCode.needUpdate);
            // The sent request is found by this name under output_history_container, showing that
            // it went out through this transport.
            Assert.NotNull(transport.transform.Find("output_history_container/client_check_app_version_request_0"));
        }

        [Fact]
        public void NetworkJobWaitsForTheConnectionBeforeItsRequestGoesOut()
        {
            Begin();
            var transport = CreateTransport<ZNetworkLocalTransport>(predefinedInput =>
            {
                AddInput<ZNetworkMessageScriptObject>(predefinedInput, "server_connect_response",
                    new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok });
                AddInput<ZServerCheckAppVersionResponseScript>(predefinedInput, "server_check_app_version_response",
                    new ZServerCheckAppVersionResponse { ansCode = ZServerCheckAppVersionResponse.AnsCode.playable });
            });
            // This request is built without a transport, and the ZNetworkJob wraps it under the
            // name check_app_version.
            var request = new ZNetworkJobRequest<ZServerCheckAppVersionResponse>(new ZClientCheckAppVersionRequest { version = "1.0.0" });
            var job = new FenriNo.Jobs.ZNetworkJob<ZNetworkJobRequest<ZServerCheckAppVersionResponse>.Ans>(request, "check_app_version");

            job.Schedule();
            // Right after scheduling the transport is not yet connected, so the job can only
            // finish by waiting for the connection.
            Assert.False(transport.isConnected);
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

            // The outer job's answer wraps the request's answer as innerAns, which in turn holds
            // the server response.
            Assert.True(job.ans.isSuccessful);
            Assert.True(job.ans.innerAns.response.ansCode == ZServerCheckAppVersionResponse.AnsCode.playable);
        }

        [Fact]
        public void ReconnectServiceRecoversTheSessionAfterTheConnectionDrops()
        {
            var server = StartServer();
            try
            {
                Begin();
                // The reconnect service lives on its own object, and its progress is observed
                // through events subscribed by name.
                new GameObject("session_recovery").AddComponent<ZNetworkReconnectService>();
                bool hasToken = false, restored = false;
                var listener = new object();
                // The handlers only set flags, which the RunUntil calls poll each frame.
                listener.SubscribeEvent("network_session_token_got", context => hasToken = true);
                listener.SubscribeEvent("network_session_restored_successfully", context => restored = true);

                var network = ZNewGlob<ZConfigManager>.instance.GetConfig("network");
                network.SetupValue(string.Format("ws://127.0.0.1:{0}/", server.port), "server_url");
                // Small ping settings make the loss of the connection show up well within the
                // frame cap.
                network.SetupValue(1, "ping_timeout");
                network.SetupValue(1, "ping_receive_delay");
                var transport = CreateTransport<ZNetworkSocketTransport>(null);
                // Waiting for the session token ensures there is a session to recover before the
                // connections are dropped.
                Assert.True(EngineLoop.RunUntil(() => hasToken, _maxFrames));

                server.DropConnections();

                // Recovery is shown twice: by the restored event, and by the same transport being
                // connected again.
                Assert.True(EngineLoop.RunUntil(() => restored, _maxFrames));
                Assert.True(transport.isConnected);
            }
            finally
            {
                Stop(server);
            }
        }

        /// <summary>
        /// A fresh engine loop whose frames take their wall time, so network answers arrive in time.
        /// </summary>
        private static void Begin()
        {
            // Reset removes what an earlier test left in the loop, such as a transport still
            // holding a connection.
            EngineLoop.Reset();
            EngineLoop.paced = true;
        }

        /// <summary>
        /// The server stand-in on a free port of this machine, keeping its data in dataFolder (by
        /// default a new folder of its own).
        /// </summary>
        internal static ZGameServer StartServer(string dataFolder = null)
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Format N gives the GUID as 32 hex digits without hyphens, so each server gets a
            // folder of its own under the temp path.
            var server = new ZGameServer(port, dataFolder ?? Path.Combine(Path.GetTempPath(), "fenrino-server-" + System.Guid.NewGuid().ToString("N")));
            server.Start();
            return server;
        }

        /// <summary>
        /// Destroying the transport ends its connection thread before the server goes, with its data.
        /// </summary>
        internal static void Stop(ZGameServer server)
        {
            EngineLoop.Reset();
            server.Dispose();
            // The folder is deleted with its contents, and only if it exists.
            if (Directory.Exists(server.dataFolder))
            {
                Directory.Delete(server.dataFolder, true);
            }
        }

        private static ZNetworkSocketTransport ConnectSocketTransport(int port)
        {
            Begin();
            // The URL must be set before CreateTransport, because the transport wakes as soon as
            // the root is activated.
            ZNewGlob<ZConfigManager>.instance.GetConfig("network").SetupValue(string.Format("ws://127.0.0.1:{0}/", port), "server_url");
            var transport = CreateTransport<ZNetworkSocketTransport>(null);
            Assert.True(EngineLoop.RunUntil(() => transport.isConnected, _maxFrames));
            return transport;
        }

        private static ZServerLoginResponse Login(ZNetworkTransport transport, string userId, string userName)
        {
            var job = new ZNetworkJobRequest<ZServerLoginResponse>(new ZClientLoginRequest { userId = userId, userName = userName }, transport);
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));
            // Fetched only means the job ended; success is checked separately before the response
            // is used.
            Assert.True(job.isSuccessful);
            return job.ans.response;
        }

        /// <summary>
        /// The scene's network object: the manager with the transport as its current one, woken
        /// after predefinedInput (the local transport's container) is filled.
        /// </summary>
        private static T CreateTransport<T>(System.Action<Transform> fillPredefinedInput) where T : ZNetworkTransport
        {
            var root = new GameObject("network");
            // The root starts inactive, so no component wakes until the input is filled and
            // currentTransport is set; SetActive(true) then wakes them all at once.
            root.SetActive(false);
            var manager = root.AddComponent<ZNetworkManager>();
            var transportObject = new GameObject(typeof(T).Name);
            transportObject.transform.SetParent(root.transform);
            var transport = transportObject.AddComponent<T>();
            if (fillPredefinedInput != null)
            {
                // The container name is fixed because the local transport looks up its scripted
                // answers under it.
                var predefinedInput = new GameObject("predefined_input_container");
                predefinedInput.transform.SetParent(transportObject.transform);
                fillPredefinedInput(predefinedInput.transform);
            }
            manager.currentTransport = transport;
            root.SetActive(true);
            return transport;
        }

        private static void AddInput<TScript>(Transform container, string name, object message) where TScript : ZNetworkMessageScript
        {
            var input = new GameObject(name);
            input.transform.SetParent(container);
            // The object's name and the script type identify the scripted answer, and
            // messageObject is the message it returns.
            input.AddComponent<TScript>().messageObject = message;
        }
    }
}
