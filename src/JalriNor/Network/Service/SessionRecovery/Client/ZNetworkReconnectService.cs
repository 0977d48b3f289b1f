/*
 * Keeps a session token per network transport and uses it to restore the server session after each
 * connection. On network_transport_connected, a transport with a stored token sends a recovery
 * request; otherwise it asks for a new token. Both responses store the token they carry, and the
 * outcome is announced as a further event. Tokens are keyed by the transport's hash code and are
 * held only in this instance's dictionary.
 */
namespace JalriNor.Network.Service.SessionRecovery.Client {
  using System.Collections.Generic;
  using Common.Protocol.V1;
  using Global;
  using Skeleton;

  public class ZNetworkReconnectService: ZScriptEgoist<ZNetworkReconnectService> {
    private Dictionary<int, string> _transportSessionTokenDict = new Dictionary<int, string>();

    private void Start() {
      this.SubscribeEvent("network_transport_connected", OnNetworkConnected);
      // Response events are subscribed by the message type's full name, and each event's sender is
      // cast to the transport that received it.
      this.SubscribeEvent(typeof(ZServerTryRecoverSessionResponse).FullName, OnRecoverSessionArrived);
      this.SubscribeEvent(typeof(ZServerGetSessionTokenResponse).FullName, OnSessionTokenArrived);
    }

    private void OnNetworkConnected(ZEventContext context) {
      Network.Client.ZNetworkTransport networkTransport = (Network.Client.ZNetworkTransport)context.sender;

      if (_transportSessionTokenDict.ContainsKey(networkTransport.GetHashCode())) {
        ZClientTryRecoverSessionRequest tryRecoverRequest = new ZClientTryRecoverSessionRequest {
            sessionToken = _transportSessionTokenDict[networkTransport.GetHashCode()]
        };

        networkTransport.SendNetworkRequest(tryRecoverRequest);
      } else { // Not initiated
        networkTransport.SendNetworkRequest(new ZClientGetSessionTokenRequest());
      }
    }

    private void OnRecoverSessionArrived(ZEventContext context) {
      ZServerTryRecoverSessionResponse response = context.GetValue<ZServerTryRecoverSessionResponse>("protocol_message");

      Network.Client.ZNetworkTransport networkTransport = (Network.Client.ZNetworkTransport)context.sender;
      // The token is replaced even when recovery fails, so the next connection tries with the
      // server's updated token.
      _transportSessionTokenDict[networkTransport.GetHashCode()] = response.updatedSessionToken;

      if (ZServerTryRecoverSessionResponse.AnsCode.recoveredSuccessfully == response.ansCode) {
        this.SendEvent("network_session_restored_successfully");
      } else {
        this.SendEvent("network_session_restoration_failed");
      }
    }

    private void OnSessionTokenArrived(ZEventContext context) {
      ZServerGetSessionTokenResponse response = context.GetValue<ZServerGetSessionTokenResponse>("protocol_message");

      Network.Client.ZNetworkTransport networkTransport = (Network.Client.ZNetworkTransport)context.sender;
      _transportSessionTokenDict[networkTransport.GetHashCode()] = response.sessionToken;

      // Notify
      this.SendEvent("network_session_token_got");
    }
  }
}
