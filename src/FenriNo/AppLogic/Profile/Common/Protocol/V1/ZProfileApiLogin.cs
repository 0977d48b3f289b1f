/*
 * Defines the "Profile.V1" login exchange. The client sends a user id and a user name. The server
 * replies with an answer code and the profile data.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Service.Profile.Common;

namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZClientLoginRequest : ZProtocolRequest
    {
        public string                        userId;
        public string                        userName;
    }

    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZServerLoginResponse : ZProtocolResponse<ZServerLoginResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            /// <summary>
            /// The success code here has a different value from the Facebook responses' ok, so each
            /// response's codes must be compared within its own AnsCode set.
            /// </summary>
            public static readonly AnsCode ok          = new AnsCode { _privateCode = 1001, };
            public static readonly AnsCode wrongParameters = new AnsCode { _privateCode = -1003, };
        }

        public ZProfileData                              profileData;
    }
}
