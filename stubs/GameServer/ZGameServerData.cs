// Stands in for the game's server, which is not rebuilt. What the server reads from the data that
// ships with the game (the resources folder): the server url of the network config.
using JalriNor.Global;

namespace GameServer
{
    public class ZGameServerData
    {
        public static string ReadServerUrl()
        {
            return ZSection.LoadFromResources("config/network").GetValue<string>("server_url");
        }
    }
}
