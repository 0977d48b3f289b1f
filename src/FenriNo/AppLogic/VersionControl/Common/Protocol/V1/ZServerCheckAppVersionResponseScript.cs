/*
 * Ties the app-version check response type to the generic network message script template, with no
 * added behaviour.
 */
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.VersionControl.Common.Protocol.V1
{
    public class ZServerCheckAppVersionResponseScript : ZNetworkMessageScriptTemplate<ZServerCheckAppVersionResponse>
    {
        public ZServerCheckAppVersionResponseScript()
        {
        }
    }
}
