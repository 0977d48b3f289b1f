/*
 * Defines the reply to a session token request, tagged for SessionRecovery.V1: it pairs the base
 * response's ZSimpleAnsCode result with a token string.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
	[Serializable]
	[ZAttProtocolMessage("SessionRecovery.V1")]
	public class ZServerGetSessionTokenResponse : ZProtocolResponse<ZSimpleAnsCode>
	{
		public string sessionToken;

		public ZServerGetSessionTokenResponse()
		{

		}
	}
}
