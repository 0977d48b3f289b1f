/*
 * Defines an empty request, tagged for the SessionRecovery.V1 protocol, that adds no fields to
 * ZProtocolRequest.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
	[Serializable]
	[ZAttProtocolMessage("SessionRecovery.V1")]
	public class ZClientGetSessionTokenRequest : ZProtocolRequest
	{
		public ZClientGetSessionTokenRequest()
		{

		}
	}
}
