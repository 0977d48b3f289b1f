/*
 * Network-backed purchase validation service. It reports only the appstore and googleplay store
 * ids as supported, and answers each request with a new ZJobPurchaseValidationNetwork built from
 * the given store, SKU, transaction id and context.
 */
namespace JalriNor.Network.Service.PurchaseVerification.Client {
  using System.Collections.Generic;
  using Purchase;

  /// <summary>
  /// PurchaseValidation service implementation.
  /// </summary>
  public class ZPurchaseValidationServiceNetwork: ZPurchaseValidationService {
    private static string[] _supportedStores = new[] { "appstore", "googleplay" };

    public override IEnumerable<string> supportedStores {
      get {
        return _supportedStores;
      }
    }

    public override ZJobPurchaseValidation GetJob(string storeId, string sku, string transactionId, IDictionary<string, string> context) {
      return new ZJobPurchaseValidationNetwork(storeId, sku, transactionId, context);
    }
  }
}
