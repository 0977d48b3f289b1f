/*
 * Ties the app-version check request type to the generic network message script template, with no
 * added behaviour.
 */
using JalriNor.Network.Client;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;

namespace FenriNo.AppLogic.VersionControl.Common.Protocol.V1
{
    public class ZClientCheckAppVersionRequestScript : ZNetworkMessageScriptTemplate<ZClientCheckAppVersionRequest>
    {
        public ZClientCheckAppVersionRequestScript()
        {
        }
    }
}
