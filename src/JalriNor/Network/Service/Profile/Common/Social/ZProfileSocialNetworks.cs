/*
 * Serializable set of a profile's social network entries; the constructor creates an empty
 * Facebook entry, so that field starts non-null.
 */
using System;

namespace JalriNor.Network.Service.Profile.Common.Social {
    [Serializable]
    public sealed class ZProfileSocialNetworks {
        public ZProfileSocialNetworkFacebook facebook;

        public ZProfileSocialNetworks() {
            facebook = new ZProfileSocialNetworkFacebook();
        }
    }
}
