/*
 * Declares one empty script class for each session recovery message, two client requests and two
 * server responses. Each one binds its message type to ZNetworkMessageScriptTemplate, so every
 * message type gets its own concrete class of the generic template.
 */
namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1 {
  using Newtonsoft.Json;

  public class ZClientGetSessionTokenRequestScript :
    JalriNor.Network.Client.ZNetworkMessageScriptTemplate<ZClientGetSessionTokenRequest> {
  }

  public class ZClientTryRecoverSessionRequestScript :
    JalriNor.Network.Client.ZNetworkMessageScriptTemplate<ZClientTryRecoverSessionRequest> {
  }

  public class ZServerGetSessionTokenResponseScript :
    JalriNor.Network.Client.ZNetworkMessageScriptTemplate<ZServerGetSessionTokenResponse> {
  }

  public class ZServerTryRecoverSessionResponseScript :
    JalriNor.Network.Client.ZNetworkMessageScriptTemplate<ZServerTryRecoverSessionResponse> {
  }
}
