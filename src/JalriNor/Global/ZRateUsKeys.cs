/*
 * Holds string key constants for the rate prompt: the iOS and Android app ids, a postponing day
 * count, the day postponed to, and skipped, rated and postponed flags.
 */
namespace JalriNor.Global {
    public static class ZRateUsKeys {
        public const string iOsAppId = "ios_app_id";
        public const string androidAppId = "android_app_id";
        public const string postponingDays = "postponing_days";
        /// <summary>
        /// Separate from postponingDays; the two names differ only by the prefix and suffix, so
        /// mixing them up would read or write the wrong key.
        /// </summary>
        public const string dayPostponedTo = "rateus_day_postponed_to";
        public const string isSkipped = "rateus_is_skipped";
        public const string isRated = "rateus_is_rated";
        public const string isPostponed = "rateus_is_postponed";
    }
}
