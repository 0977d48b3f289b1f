/*
 * Specializes the generic network message script template for ZClientSyncSettingsRequest and adds
 * no members.
 */
using JalriNor.Network.Client;

namespace FenriNo.AppLogic.Settings.Common.Protocol.V1
{
    public class ZClientSyncSettingsRequestScript : ZNetworkMessageScriptTemplate<ZClientSyncSettingsRequest>
	{
    }
}
