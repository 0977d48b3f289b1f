/*
 * Adds a Network section to the debug menu that the ZDhudModule base builds in DoSetup. It shows
 * tracked views of connection state, transport name and session id, and buttons that switch or
 * toggle transports and log the known protocols and messages. It also adds an editor for the
 * configured server URL. Tracked values are read from ZNetworkTransport.current each time the menu
 * evaluates them, and the URL editor writes back into the "network" config section.
 */
namespace JalriNor.Network.Client {
  using Global;
  using Global.Dhud;
  using JalriNor.Network.Common.Protocol;
  using Skeleton;

  public class ZDhudModuleNetwork: ZDhudModule {
    public string serverUrl;

    protected override void DoSetup() {
      menuBuilder.AddTrackBool("Network/Is Connected",
                               null,
                               context => ZNetworkTransport.current.isConnected);

      menuBuilder.AddTrackString("Network/Current transport",
                                 null,
                                 context => string.Format("Current: {0}", ZNetworkTransport.current.name));

      menuBuilder.AddButton("Network/Switch transport",
                            null,
                            context => {
        // Flips the active flag of every transport under the manager, inactive ones included, and
        // makes each one that ends up active the currentTransport. With one active and one
        // inactive transport they swap; if several become active, the last one visited wins.
        foreach (ZNetworkTransport transport in ZNewGlob<ZNetworkManager>.instance.transform.GetComponentsInChildren<ZNetworkTransport>(true)) {
          transport.gameObject.SetActive(!transport.gameObject.activeSelf);
          if (transport.gameObject.activeSelf) {
            ZNewGlob<ZNetworkManager>.instance.currentTransport = transport;
          }
        }
      });

      menuBuilder.AddButton("Network/Toggle connection",
                            null,
                            context => {
        // Only the current transport's active flag changes; no other transport is chosen.
        ZNetworkTransport.current.gameObject.SetActive(!ZNetworkTransport.current.gameObject.activeSelf);
      });

      menuBuilder.AddButton("Network/Print protocols (Log)",
                            null,
                            context => {
        foreach (string protocol in ZProtocolsUtility.protocols) {
          UnityEngine.Debug.Log(protocol);
        }
      });

      menuBuilder.AddButton("Network/Print messages (Log)",
                            null,
                            context => {
        foreach (ZProtocolMessageInfo message in ZProtocolsUtility.messages) {
          UnityEngine.Debug.Log(string.Format("{0} : {1}", message.type.FullName, message.protocol));
        }
      });

      ZSection networkConfig = ZNewGlob<ZConfigManager>.instance.GetConfig("network");
      // serverUrl caches the value read once here; the edit callback updates both the config and
      // this cache, so the getter shows the new text.
      serverUrl = networkConfig.GetValue<string>("server_url");
      menuBuilder.AddEditString("Network/Url: ",
                                networkConfig,
                                context => serverUrl,
                                (context, value) => {
        networkConfig.SetupValue<string>(value, "server_url");
        serverUrl = value;
      },
                                false);

      menuBuilder.AddTrackString("Network/Session Id: ",
                                   networkConfig,
                                   context => {
                                     return string.Format("Session Id: {0}", ZNetworkTransport.current.sessionId);
                                   });
    }
  }
}
