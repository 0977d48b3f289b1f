// Stands in for the game's server, which is not rebuilt. One client connection: decodes each binary
// frame with the game's own serializer, answers control frames, and sends back the answer that
// ZGameServer computes for each request.
using System;
using JalriNor.Network.Common.Const;
using JalriNor.Network.Common.Serialization;
using JalriNor.Network.Common.Serialization.Json;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer
{
    public class ZGameServerConnection : WebSocketBehavior
    {
        private readonly ZGameServer _server;

        private readonly ZIMessageSerializer _serializer;

        /// <summary>
        /// The session this connection belongs to; a recovered session replaces it.
        /// </summary>
        public ZGameServer.Session session { get; set; }

        public ZGameServerConnection(ZGameServer server)
        {
            _server = server;
            _serializer = new ZJsonMessageSerializer(true);
            foreach (var type in server.messageTypes)
            {
                _serializer.PrepareSerialization(type);
            }
        }

        public string connectionId
        {
            get { return ID; }
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            byte[] frame = e.RawData;

            if (frame.Length == 1 && frame[0] == ZNetworkConst.pingFrame[0])
            {
                Send(ZNetworkConst.pongFrame);
            }
            else if (frame.Length == 1 && frame[0] == ZNetworkConst.closeFrame[0])
            {
                Sessions.CloseSession(ID);
            }
            else if (frame.Length > 1)
            {
                object request;
                try
                {
                    request = _serializer.Deserialize(frame);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("undecodable frame of {0} bytes: {1}", frame.Length, exception.Message);
                    return;
                }

                object answer = _server.Answer(request, this);
                if (answer != null)
                {
                    Send(_serializer.Serialize(answer));
                }
            }
        }
    }
}
