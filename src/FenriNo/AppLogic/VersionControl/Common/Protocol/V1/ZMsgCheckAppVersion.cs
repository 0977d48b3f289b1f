/*
 * Defines the client request and server response for the app version check, both tagged with the
 * "VersionControl.V1" protocol group. The client sends its version string and the reply carries an
 * answer code of either playable or needUpdate.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.VersionControl.Common.Protocol.V1 {
	[Serializable]
	[ZAttProtocolMessage("VersionControl.V1")]
	public class ZClientCheckAppVersionRequest : ZProtocolRequest
	{
		/// <summary>
		/// Version string of the running client, sent for the check.
		/// </summary>
		public string version;
	}

	[Serializable]
	[ZAttProtocolMessage("VersionControl.V1")]
	public class ZServerCheckAppVersionResponse : ZProtocolResponse<ZServerCheckAppVersionResponse.AnsCode>
	{
		[Serializable]
		public class AnsCode : ZBaseAnsCode<AnsCode>
		{
			/// <summary>
			/// The two answer codes are told apart by their distinct private code values.
			/// </summary>
			public static readonly AnsCode playable = new AnsCode()
				{ _privateCode = 1000 };
			public static readonly AnsCode needUpdate= new AnsCode()
				{ _privateCode = -1003 };
		}
	}
}
