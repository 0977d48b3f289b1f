/*
 * Defines the "Profile.V1" request and response for binding a Facebook account to a profile. The
 * request sends the profile id, Facebook id and access token. The response returns one of four
 * answer codes together with profile data.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZClientFacebookBindRequest : ZProtocolRequest
    {
        public string profileId;
        public string fbId;
        public string accessToken;
    }

    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZServerFacebookBindResponse : ZProtocolResponse<ZServerFacebookBindResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            public static readonly AnsCode ok                          = new AnsCode { _privateCode = 1000, };
            public static readonly AnsCode wrongParameters             = new AnsCode { _privateCode = -1003, };
            public static readonly AnsCode invalidAccessToken          = new AnsCode { _privateCode = -2002, };
            /// <summary>
            /// This code exists only in this response's set; the accept-binding response has just
            /// the other three.
            /// </summary>
            public static readonly AnsCode repeatingProfile            = new AnsCode { _privateCode = -2003, };
        }

        /// <summary>
        /// The profile data type resolves to ZProfileData in the enclosing
        /// FenriNo.AppLogic.Profile.Common namespace.
        /// </summary>
        public ZProfileData                         profileData;
    }
}
