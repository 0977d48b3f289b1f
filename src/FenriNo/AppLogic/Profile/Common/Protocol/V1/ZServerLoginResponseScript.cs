/*
 * Specializes ZNetworkMessageScriptTemplate for ZServerLoginResponse, adding no members of its
 * own.
 */
using JalriNor.Network.Client;
namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
public class ZServerLoginResponseScript : ZNetworkMessageScriptTemplate<ZServerLoginResponse>{}
}
