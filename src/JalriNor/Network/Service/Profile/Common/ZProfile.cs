/*
 * Abstract serializable base for profiles, holding an id, last-active time and social network
 * entries.
 */
using System;
using JalriNor.Network.Service.Profile.Common.Social;

namespace JalriNor.Network.Service.Profile.Common {
    [Serializable]
    public abstract class ZProfile {
        public string id;
        /// <summary>
        /// Stays DateTime.MinValue until assigned.
        /// </summary>
        public DateTime lastActiveTime;
        public ZProfileSocialNetworks social;

        /// <summary>
        /// Derived profiles chain to this constructor, so social and its Facebook entry start
        /// non-null.
        /// </summary>
        protected ZProfile() {
            social = new ZProfileSocialNetworks();
        }
    }
}
