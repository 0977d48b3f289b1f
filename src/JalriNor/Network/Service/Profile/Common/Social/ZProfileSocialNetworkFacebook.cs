/*
 * Serializable holder for a profile's Facebook user id, null until assigned.
 */
using System;

namespace JalriNor.Network.Service.Profile.Common.Social {
    [Serializable]
    public class ZProfileSocialNetworkFacebook {
        public string userId;
    }
}
