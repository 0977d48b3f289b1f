/*
 * Compile-time name for the Facebook network, usable in switch labels and attributes.
 */
namespace JalriNor.Network.Service.Profile.Common.Social {
    public static class ZSocialNetwork {
        public const string facebook = "facebook";
    }
}
