/*
 * Key strings for profile fields; as consts, they are built into callers at compile time.
 */
namespace JalriNor.Network.Service.Profile.Common {
    public class ZProfileKeys {
        public const string idKey = "id";
        public const string userKey = "user";
        public const string isFbUserKey = "isFbUser";
        public const string fbIdKey = "fbId";
    }
}
