/*
 * Runs store purchases through server receipt verification for the current profile, and keeps
 * receipts that could not be checked in the profile's purchase_delayed_validation array for later
 * retries. MakePurchase starts CoMakePurchase, which buys, asks the server and reports an
 * InstantStatus through the abstract hook and the optional callback. When the server cannot be
 * reached or cannot verify, the receipt is stored, and CoRetryVerification resends every stored
 * entry through CoDelayedValidation while connected, until the array is empty. Begin and End,
 * driven by profile events, reset this loop, and _isRetryRun keeps a second loop from being
 * started.
 */
namespace JalriNor.Network.Service.PurchaseVerification.Client {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using Common;
  using Common.Protocol.V1;
  using Data;
  using Global;
  using Network;
  using Network.Client;
  using Purchase;
  using Skeleton;
  using UnityEngine;
  using FenriNo.Profile;

  /// <summary>
  /// Service for verifying purchases receipts.
  /// This service also manages old receipts that can't be validated
  /// after user's client crashes.
  /// </summary>
  public abstract class ZPurchaseValidationManager: ZNewGlob<ZPurchaseValidationManager> {
    #region Nested type
    /// <summary>
    /// Instant processing status of purchase.
    /// </summary>
    public enum InstantStatus {
      /// <summary>
      /// Purchase was done.
      /// </summary>
      Ok,

      /// <summary>
      /// Purchase was cancelled.
      /// </summary>
      Cancelled,

      /// <summary>
      /// Purchase wasn't done.
      /// </summary>
      Failed,

      /// <summary>
      /// Purchase was done, but not has not verified yet.
      /// </summary>
      DelayedVerification
    }

    /// <summary>
    /// Delayed processing status of purchase.
    /// </summary>
    protected enum DelayedStatus {
      /// <summary>
      /// Purchase was verified.
      /// </summary>
      Ok,

      /// <summary>
      /// Purchase wasn't verified.
      /// </summary>
      Failed
    }
    #endregion

    /// <summary>
    /// Both default to 20; the retry value is used as seconds between passes of
    /// CoRetryVerification, and the other is handed to each verification job through
    /// verificationTimeout.
    /// </summary>
    private int _verificationTimeout = 20;
    private int _retryVerificationTimeout = 20;

    /// <summary>
    /// True while a CoRetryVerification loop runs or has just been requested; it is checked before
    /// starting another loop and cleared when the loop finds the array empty or when End stops
    /// everything.
    /// </summary>
    private bool _isRetryRun = false;

    /// <summary>
    /// Set by the first Begin so that the network_transport_connected subscription is made on that
    /// first call only.
    /// </summary>
    private bool _wasBegan = false;

    /// <summary>
    /// Subclasses may override this to change the timeout given to each verification request job.
    /// </summary>
    protected virtual int verificationTimeout { get { return _verificationTimeout; } }

    protected FenriNo.AppLogic.Profile.Common.ZProfileData profile { get {
      return ZProfileManager.instance.currentProfile; } }

    protected override void DoLoad() {
      ZEventDispatcher.instance.Subscribe("profile_began", OnProfileBegan);
      ZEventDispatcher.instance.Subscribe("profile_ended", OnProfileEnded);

      // Begin also runs here when a profile is already current at load time, not only on
      // profile_began.
      if (ZProfileManager.instance.currentProfile != null) {
        Begin();
      }
    }
    #region Public API
    /// <summary>
    /// Makes purchase and verify receipt.
    /// Can be used if you implement your own purchasing service.
    /// </summary>
    /// <param name="productAlias">
    /// Product alias. Used to find the SKU.
    /// </param>
    /// <param name="instantStatusUpdateCallback">
    /// Invokes when after validation perfomed.
    /// </param>
    public void MakePurchase(string productAlias, Action<string, InstantStatus> instantStatusUpdateCallback = null) {
      // OnPurchaseBegin runs even without a connection; in that case no store purchase is
      // attempted and Failed is reported at once to both the hook and the callback.
      OnPurchaseBegin(productAlias);

      if (ZNetworkTransport.current.isConnected) {
        StartCoroutine(CoMakePurchase(productAlias, instantStatusUpdateCallback));
      } else {
        OnPurchaseInstantStatusUpdate(productAlias, InstantStatus.Failed);

        if (instantStatusUpdateCallback != null) {
          instantStatusUpdateCallback.Invoke(productAlias, InstantStatus.Failed);
        }
      }
    }
    #endregion

    #region Virtual
    /// <summary>
    /// Called when instant purchase status has changed.
    /// </summary>
    /// <param name="productAlias">Product alias.</param>
    /// <param name="status">Instant purchase status.</param>
    protected abstract void OnPurchaseInstantStatusUpdate(string productAlias, InstantStatus status);

    /// <summary>
    /// Called when delayed purchase status has changed.
    /// </summary>
    /// <param name="productAlias">Product alias.</param>
    /// <param name="status">Delayed purchase status.</param>
    protected abstract void OnPurchaseDelayedStatusUpdate(string productAlias, DelayedStatus status);

    /// <summary>
    /// Gives product to player.
    /// </summary>
    /// <param name="productAlias">Purchase identifier.</param>
    protected abstract void DeliverProduct(string productAlias);

    /// <summary>
    /// Called when purchase has started.
    /// </summary>
    /// <param name="productAlias">Alias of purchased product.</param>
    protected virtual void OnPurchaseBegin(string productAlias) {}
    #endregion

    #region Methods
    private void Begin() {
      ZSection appCoreSection = profile.coreSection;
      // Begin delayed receipts validation if has receipts
      _isRetryRun = false;
      // Stops every coroutine on this object, including purchases in progress and any retry loop
      // from the previous profile, before a new loop may start; this is why the flag is reset
      // first.
      StopAllCoroutines();

      if (appCoreSection.HasArray("purchase_delayed_validation") &&
          appCoreSection.GetArrayLength("purchase_delayed_validation") > 0) {
        StartCoroutine(CoRetryVerification());
        _isRetryRun = true;
      }

      if (!_wasBegan) {
        _wasBegan = true;
        this.SubscribeEvent("network_transport_connected", OnNetworkConnected);
      }
    }

    private void End() {
      this.TryUnsubscribeEvent("network_transport_connected", OnNetworkConnected);
      StopAllCoroutines();
      _isRetryRun = false;
    }

    private void OnProfileBegan(ZEventContext context) {
      Begin();
    }

    private void OnProfileEnded(ZEventContext context) {
      End();
    }

    private IEnumerator CoRetryVerification() {
      _isRetryRun = true;

      ZSection coreSections = profile.coreSection;
      // On each pass, if connected, one CoDelayedValidation is started per stored entry without
      // waiting for it, then the retry interval is waited; the loop ends only once validations
      // have emptied the array.
      while (coreSections.HasArray("purchase_delayed_validation") &&
             coreSections.GetArrayLength("purchase_delayed_validation") > 0) {
        if (ZNetworkTransport.current.isConnected) {
          foreach (ZSection receiptInfo in coreSections.EnArray<ZSection>("purchase_delayed_validation")) {
            StartCoroutine(CoDelayedValidation(receiptInfo));
          }
        }

        yield return new WaitForSeconds(_retryVerificationTimeout);
      }

      _isRetryRun = false;
    }

    private void OnNetworkConnected(ZEventContext eventContext) {
      ZSection appCoreSections = profile.coreSection;
      // Starts the retry loop on reconnect only when none is running and entries are waiting.
      if (!_isRetryRun &&
          appCoreSections.HasArray("purchase_delayed_validation") &&
          appCoreSections.GetArrayLength("purchase_delayed_validation") > 0) {
        _isRetryRun = true;

        StartCoroutine("CoRetryVerification");
      }
    }

    /// <summary>
    /// Rebuilds the verification request from a stored entry, sending its saved transaction id and
    /// receipt as they are.
    /// </summary>
    private IEnumerator CoDelayedValidation(ZSection validationItem) {
      string productAlias = validationItem.GetValue<string>("purchase_product_alias");
      string receipt = validationItem.GetValue<string>("purchase_receipt");
      string transactionId = validationItem.GetValue<string>("purchase_transaction_id");

      ZClientPurchaseVerificationRequest request = new ZClientPurchaseVerificationRequest {
        purchase = new ZPurchaseVerificationInfo {
          mode = ZPurchaseManager.instance.isSandBox ? ZPurchaseVerificationMode.Sandbox : ZPurchaseVerificationMode.Production,
          transactionId = transactionId,
          storeId = ZPurchaseManager.instance.currentStore.storeId,
          receipt = receipt,
          bundleId = Application.identifier,
          productId = ZPurchaseManager.instance.GetProductIdForAlias(productAlias),
          productAlias = productAlias
        }
      };

      ZNetworkJobRequest<ZServerPurchaseVerificationResponse> job =
        new ZNetworkJobRequest<ZServerPurchaseVerificationResponse>(request, verificationTimeout);
      yield return this.ScheduleAndWaitJob(job);

      // Some receipts can be not present anymore.
      bool hasReceipt = profile.coreSection.HasArrayValue<ZSection>(validationItem, "purchase_delayed_validation");

      // The entry is settled only when the job succeeded, the entry is still stored and the answer
      // is not cannotBeVerified; otherwise it stays for the next pass. An ok answer delivers the
      // product and reports Ok, any other answer reports Failed, and both remove the entry.
      if (job.isSuccessful &&
          hasReceipt &&
          ZServerPurchaseVerificationResponse.AnsCode.cannotBeVerified != job.ans.response.ansCode) {
        DelayedStatus status = DelayedStatus.Failed;

        if (ZServerPurchaseVerificationResponse.AnsCode.ok == job.ans.response.ansCode) {
          // return purchased product.
          DeliverProduct(productAlias);
          status = DelayedStatus.Ok;
        }

        // remove client receipt.
        profile.coreSection.RemoveArrayValue(validationItem, "purchase_delayed_validation");

        // notify we done with purchase.
        OnPurchaseDelayedStatusUpdate(productAlias, status);
      }
    }

    private IEnumerator CoMakePurchase(string productAlias, Action<string, InstantStatus> instantStatusUpdateCallback = null) {
      // Starts as Failed, which is what gets reported if the store purchase job does not succeed.
      InstantStatus returnStatus = InstantStatus.Failed;
      ZPurchaseJobBuy iapResult = new ZPurchaseJobBuy(productAlias);
      yield return this.ScheduleAndWaitJob(iapResult);

      if (iapResult.isSuccessful) {
        string receipt = iapResult.ans.additionalInfo["receipt"];

        ZClientPurchaseVerificationRequest verificationRequest = new ZClientPurchaseVerificationRequest {
          purchase = new ZPurchaseVerificationInfo {
            mode = ZPurchaseManager.instance.isSandBox ? ZPurchaseVerificationMode.Sandbox : ZPurchaseVerificationMode.Production,
            transactionId = iapResult.ans.transactionId,
            storeId = ZPurchaseManager.instance.currentStore.storeId,
            receipt = receipt,
            bundleId = Application.identifier,
            productId = ZPurchaseManager.instance.GetProductIdForAlias(productAlias),
            productAlias = productAlias
          }
        };

        ZNetworkJobRequest<ZServerPurchaseVerificationResponse> verficationJob =
          new ZNetworkJobRequest<ZServerPurchaseVerificationResponse>(verificationRequest, verificationTimeout);
        yield return this.ScheduleAndWaitJob(verficationJob);

        // A verified answer decides at once: ok delivers and reports Ok, and any code other than
        // cannotBeVerified reports Failed. A failed job or cannotBeVerified instead saves the
        // receipt as a delayed entry, starts the retry loop if none runs and reports
        // DelayedVerification.
        if (verficationJob.isSuccessful &&
            ZServerPurchaseVerificationResponse.AnsCode.cannotBeVerified != verficationJob.ans.response.ansCode) {
          if (ZServerPurchaseVerificationResponse.AnsCode.ok == verficationJob.ans.response.ansCode) {
            DeliverProduct(productAlias);
            returnStatus = InstantStatus.Ok;
          } else {
            returnStatus = InstantStatus.Failed;
          }
        } else {
          // The delayed entry is stored with an empty transaction id, which CoDelayedValidation
          // later sends as it is.
          string transactionId = string.Empty;
          // Save delayed validation
          profile.coreSection.AddArrayValue(BuildDelayedValidationSection(productAlias, transactionId, receipt),
                                  "purchase_delayed_validation");

          // Run delayed validation
          if (!_isRetryRun) {
            _isRetryRun = true;
            StartCoroutine("CoRetryVerification");
          }

          returnStatus = InstantStatus.DelayedVerification;
        }

        receipt = null;
        verficationJob = null;
      }
      // The hook and the callback always receive the same final status.
      OnPurchaseInstantStatusUpdate(productAlias, returnStatus);

      if (instantStatusUpdateCallback != null) {
        instantStatusUpdateCallback.Invoke(productAlias, returnStatus);
      }
    }

    /// <summary>
    /// Builds one purchase_delayed_validation entry holding the three keys that CoDelayedValidation
    /// reads back.
    /// </summary>
    private static ZSection BuildDelayedValidationSection(string productAlias, string purchaseTransactionId, string receipt) {
      return new ZSection(new Dictionary<string, object> {
          { "purchase_product_alias", productAlias },
          { "purchase_transaction_id", purchaseTransactionId },
          { "purchase_receipt", receipt },
        });
    }
    #endregion
  }
}
