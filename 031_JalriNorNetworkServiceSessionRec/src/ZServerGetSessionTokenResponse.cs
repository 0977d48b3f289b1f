using System;
using JalriNor.Network.Common.Protocol;

namespace JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1
{
	/// <summary>
	/// Reports its outcome with the shared ZSimpleAnsCode type rather than defining codes of its
	/// own.
	/// </summary>
	[Serializable]
	public class ZServerGetSessionTokenResponse : ZProtocolResponse<ZSimpleAnsCode>
	{
		public ZServerGetSessionTokenResponse()
		{

		}
	}
}
