/*
 * Defines the "Profile.V1" save exchange. A client request holds a user id and an ordered list of
 * snapshots, and each snapshot pairs profile data with the events that led to it. The response
 * carries only an answer code and returns no profile.
 */
using System;
using System.Collections.Generic;
using JalriNor.Network.Common.Attribute;
using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Service.Profile.Common;

namespace FenriNo.AppLogic.Profile.Common.Protocol.V1
{
    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZClientSaveProfileRequest : ZProtocolRequest
    {
        [Serializable]
        public class SaveSnapshot
        {
            public ZProfileData                 profile;
            public List<ZProfileEvent>          events;

            /// <summary>
            /// The list starts empty so events can be added without a null check, while profile
            /// stays null until it is assigned.
            /// </summary>
            public SaveSnapshot()
            {
                events = new List<ZProfileEvent>();
            }
        }

        public string                       userId;
        public List<SaveSnapshot>           snapshots;

        /// <summary>
        /// Starts with no snapshots, so a request built without additions sends an empty list
        /// rather than null.
        /// </summary>
        public ZClientSaveProfileRequest()
        {
            snapshots = new List<SaveSnapshot>();
        }
    }

    [ZAttProtocolMessage("Profile.V1")]
    [Serializable]
    public class ZServerSaveProfileResponse : ZProtocolResponse<ZServerSaveProfileResponse.AnsCode>
    {
        [Serializable]
        public class AnsCode : ZBaseAnsCode<AnsCode>
        {
            public static readonly AnsCode ok          = new AnsCode { _privateCode = 1001, };
            public static readonly AnsCode wrongParameters = new AnsCode { _privateCode = -1003, };
        }
    }
}
