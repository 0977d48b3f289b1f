/*
 * Specializes ZNetworkMessageScriptTemplate for ZServerFacebookAcceptBindingResponse, adding no
 * members.
 */
using JalriNor.Network.Client;
namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
public class ZServerFacebookAcceptBindingResponseScript : ZNetworkMessageScriptTemplate<ZServerFacebookAcceptBindingResponse>{}
}
