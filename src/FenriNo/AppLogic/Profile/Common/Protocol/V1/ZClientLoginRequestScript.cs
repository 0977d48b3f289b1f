/*
 * Specializes ZNetworkMessageScriptTemplate for ZClientLoginRequest, adding no members of its own.
 */
using JalriNor.Network.Client;
namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
public class ZClientLoginRequestScript : ZNetworkMessageScriptTemplate<ZClientLoginRequest>{}
}
