using System.Net;
using System.Net.Sockets;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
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
        private const int _maxFrames = 600;

        [Fact]
        public void LocalTransportAnswersARequestFromItsPredefinedInput()
        {
            EngineLoop.Reset();
            var transport = CreateTransport<ZNetworkLocalTransport>(predefinedInput =>
            {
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
            Assert.NotNull(transport.transform.Find("output_history_container/client_check_app_version_request_0"));
        }

        [Fact]
        public void NetworkJobWaitsForTheConnectionBeforeItsRequestGoesOut()
        {
            EngineLoop.Reset();
            var transport = CreateTransport<ZNetworkLocalTransport>(predefinedInput =>
            {
                AddInput<ZNetworkMessageScriptObject>(predefinedInput, "server_connect_response",
                    new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok });
                AddInput<ZServerCheckAppVersionResponseScript>(predefinedInput, "server_check_app_version_response",
                    new ZServerCheckAppVersionResponse { ansCode = ZServerCheckAppVersionResponse.AnsCode.playable });
            });
            var request = new ZNetworkJobRequest<ZServerCheckAppVersionResponse>(new ZClientCheckAppVersionRequest { version = "1.0.0" });
            var job = new FenriNo.Jobs.ZNetworkJob<ZNetworkJobRequest<ZServerCheckAppVersionResponse>.Ans>(request, "check_app_version");

            job.Schedule();
            Assert.False(transport.isConnected);
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));

            Assert.True(job.ans.isSuccessful);
            Assert.True(job.ans.innerAns.response.ansCode == ZServerCheckAppVersionResponse.AnsCode.playable);
        }

        /// <summary>
        /// The scene's network object: the manager with the transport as its current one, woken
        /// after predefinedInput (the local transport's container) is filled.
        /// </summary>
        private static T CreateTransport<T>(System.Action<Transform> fillPredefinedInput) where T : ZNetworkTransport
        {
            var root = new GameObject("network");
            root.SetActive(false);
            var manager = root.AddComponent<ZNetworkManager>();
            var transportObject = new GameObject(typeof(T).Name);
            transportObject.transform.SetParent(root.transform);
            var transport = transportObject.AddComponent<T>();
            if (fillPredefinedInput != null)
            {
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
            input.AddComponent<TScript>().messageObject = message;
        }
    }
}
