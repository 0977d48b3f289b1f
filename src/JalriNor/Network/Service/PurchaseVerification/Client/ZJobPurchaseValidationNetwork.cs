/*
 * Verifies a store purchase through the game server. DoExecute starts a coroutine and stores it.
 * The coroutine builds a verification request from the store id, SKU, transaction id, the app's
 * bundle identifier and entries of the context. It runs that request as a network job, waits for
 * it and reports the result through Fetch. DoFetch stops the stored coroutine whenever one was
 * started.
 */
namespace JalriNor.Network.Service.PurchaseVerification.Client {
  using System.Collections;
  using System.Collections.Generic;
  using Common.Protocol.V1;
  using Network.Client;
  using Purchase;
  using UnityEngine;

  /// <summary>
  /// Asks the game server to verify a purchase receipt (context key "receipt"; "product_alias" and
  /// "sandbox" are passed on when present). Successful only when the server answers ok.
  /// </summary>
  public class ZJobPurchaseValidationNetwork: ZJobPurchaseValidation {
    private Coroutine _executeCoroutine;

    public ZJobPurchaseValidationNetwork(string storeId, string sku, string transactionId, IDictionary<string, string> context)
      : base(storeId, sku, transactionId, context) {
    }

    protected override void DoExecute() {
      _executeCoroutine = StartCoroutine(CoExecute());
    }

    protected override void DoFetch(ZAnsSimple ans) {
      if (_executeCoroutine != null) {
        StopCoroutine(_executeCoroutine);
      }
    }

    private IEnumerator CoExecute() {
      string value;
      // The mode is Sandbox only when the "sandbox" entry is exactly the string "true", compared
      // case-sensitively. A missing receipt or alias is sent as null. The one local value is
      // reused as the out target for each lookup.
      var request = new ZClientPurchaseVerificationRequest {
        purchase = new ZPurchaseVerificationInfo {
          mode = _context.TryGetValue("sandbox", out value) && value == "true" ? ZPurchaseVerificationMode.Sandbox : ZPurchaseVerificationMode.Production,
          storeId = _storeId,
          transactionId = _transactionId,
          receipt = _context.TryGetValue("receipt", out value) ? value : null,
          bundleId = Application.identifier,
          productId = _sku,
          productAlias = _context.TryGetValue("product_alias", out value) ? value : null
        }
      };

      var job = new ZNetworkJobRequest<ZServerPurchaseVerificationResponse>(request);
      yield return ScheduleAndWaitJob(job);

      // The && short-circuits, so a failed job never has its response read. Success needs both a
      // successful job and an ok answer code.
      Fetch(new ZAnsSimple(job.isSuccessful && job.ans.response.ansCode == ZServerPurchaseVerificationResponse.AnsCode.ok));
    }
  }
}
