namespace JalriNor.Network.Service.PurchaseVerification.Client {
  using System.Collections.Generic;
  using FenriNo.AppLogic.Profile.Common;
  using Global;

  /// <summary>
  /// The profile's core section: client-side values kept per profile (by its id) beside the
  /// profile data, such as the purchase receipts still waiting for their verification
  /// ("purchase_delayed_validation"). It lives as long as the game runs.
  /// </summary>
  public static class ZProfileDataCoreSectionExt {
    private static readonly Dictionary<string, ZSection> _coreSections = new Dictionary<string, ZSection>();

    extension(ZProfileData profile) {
      public ZSection coreSection {
        get {
          string key = profile.id ?? string.Empty;
          ZSection section;
          if (!_coreSections.TryGetValue(key, out section)) {
            section = new ZSection(null);
            _coreSections[key] = section;
          }
          return section;
        }
      }
    }
  }
}
