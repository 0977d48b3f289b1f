/*
 * Defines the "Profile.V1" message pair for a Facebook accept-binding call. The client request
 * carries a profile id, a Facebook id, an access token and an acceptance flag. The server answers
 * with one of three answer codes and a profile data snapshot.
 */
using System;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;

namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZClientFacebookAcceptBindingRequest : ZProtocolRequest
    {
        public string profileId;
        public string fbId;
        public string accessToken;
        /// <summary>
        /// This flag is the only field that differs from ZClientFacebookBindRequest, which
        /// otherwise sends the same three strings.
        /// </summary>
        public bool isFbAccepted;
    }

    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZServerFacebookAcceptBindingResponse : ZProtocolResponse<ZServerFacebookAcceptBindingResponse.AnsCode>
    {
        /// <summary>
        /// Each response type declares its own nested AnsCode set as static readonly instances, so
        /// the codes here are separate objects from same-valued codes in other responses.
        /// </summary>
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            public static readonly AnsCode ok                          = new AnsCode { _privateCode = 1000, };
            public static readonly AnsCode wrongParameters             = new AnsCode { _privateCode = -1003, };
            public static readonly AnsCode invalidAccessToken          = new AnsCode { _privateCode = -2002, };
        }

        public ZProfileData                         profileData;
    }
}
