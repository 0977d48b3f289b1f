/*
 * Runs the player's decision on an offer and reports it as a job answer. When the offer is
 * accepted, ZJobOfferPayPrice first collects the price through the route its price type selects.
 * Only if that payment succeeds is the decision published on the appLogic command bus; the job
 * then waits until Handle receives the matching rewards-consumed event. A decline is published at
 * once, with no payment. Any chest rewards in the result are expanded into a list of chest types
 * and opened together by ZJobChestOpenMany before the answer is fetched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Network.Client.Ui;
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;
using static FenriNo.Common.Messaging.ZEventBus;

namespace FenriNo.AppLogic.Offer.Client
{
    public class ZJobOfferMakeDecision : ZJob<ZJobOfferMakeDecision.ZAnsOffer>, 
        ZIEventHandler<ZProfileEventOfferRewardsConsumed>,
        ZIMessageHandler<ZProfileEventOfferRewardsConsumed>
    {
        /// <summary>
        /// Answer of the decision job. isSuccessful mirrors acceptance, and rewards holds what the
        /// profile event reported, or null on a decline.
        /// </summary>
        public class ZAnsOffer : ZAns
        {
            private bool _isAccepted;
            public List<ZRewardBaseSettings> rewards;

            public override bool isSuccessful { get { return _isAccepted; } }

            public ZAnsOffer(bool isAccepted, List<ZRewardBaseSettings> rewards)
            {
                _isAccepted = isAccepted;
                this.rewards = rewards;
            }
        }

        private ZOfferSettings _offerSettings;
        private bool _isAccepted;
        /// <summary>
        /// Set by Handle when the rewards-consumed event for this offer arrives; the coroutine
        /// polls it to know when to continue.
        /// </summary>
        private ZProfileEventOfferRewardsConsumed _message;
        private ZAnsOffer _ans;
        private ZOfferType _offerType;

        public ZJobOfferMakeDecision(ZOfferType offerType, ZOfferSettings offerSettings, bool isAccepted)
        {
            _offerSettings = offerSettings;
            _isAccepted = isAccepted;
            _offerType = offerType;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        /// <summary>
        /// Events for other offers are ignored, so only a message whose offerid equals this offer's
        /// id ends the wait.
        /// </summary>
        public void Handle(ZProfileEventOfferRewardsConsumed message)
        {
            if(message.offerid == _offerSettings.id)
            {
                _message = message;
            }
        }

        private IEnumerator CoExecute()
        {
            // Cleared first so that a message left from an earlier run cannot end the wait below
            // before the new event arrives.
            _message = null;

            if (_isAccepted)
            {
                var jobPay = new ZJobOfferPayPrice(_offerSettings);
                yield return ScheduleAndWaitJob(jobPay);

                // If payment fails, the offer stays undecided: no command is published and _ans is
                // not assigned in this branch.
                if (jobPay.ans.isSuccessful)
                {
                    // The handler is registered before the command is published, so the event
                    // raised in response cannot arrive before anything is listening.
                    GetBus("appLogic").RegisterHandler<ZProfileEventOfferRewardsConsumed>(this);

                    var offerGotDecisionCmd = new ZProfileCmdOfferGotDecision
                    {
                        isAccepted = true,
                        offerId = _offerSettings.id,
                        offerType = _offerType,
                    };

                    ZCommandBus.GetBus("appLogic").Publish(offerGotDecisionCmd);

                    // The coroutine stays here, checking every frame, until Handle has stored a
                    // matching event.
                    yield return new WaitWhile(() => _message == null);

                    _ans = new ZAnsOffer(true, _message.rewards);

                    // Unregistered once the event is captured, so later reward events no longer
                    // reach this job.
                    GetBus("appLogic").UnRegisterHandler<ZProfileEventOfferRewardsConsumed>(this);
                }
            }
            else
            {
                // A decline needs no payment and no reward wait. Its answer is unsuccessful with
                // null rewards, so the chest step below is skipped.
                var offerGotDecisionCmd = new ZProfileCmdOfferGotDecision
                {
                    isAccepted = false,
                    offerId = _offerSettings.id,
                    offerType = _offerType,
                };

                ZCommandBus.GetBus("appLogic").Publish(offerGotDecisionCmd);

                _ans = new ZAnsOffer(false, null);
            }


            if (_ans != null && _ans.isSuccessful && _ans.rewards != null)
            {
                List<string> chestsTypes = new List<string>();

                // Only chest rewards are collected, and each adds its type once per unit of count.
                // For example, chest rewards with counts 3 and 1 give four entries.
                foreach (var reward in _ans.rewards)
                {
                    ZRewardChestSettings chestSettings = reward as ZRewardChestSettings;

                    if (chestSettings != null)
                    {
                        for (int cIt = 0; cIt < chestSettings.count; cIt++)
                        {
                            chestsTypes.Add(chestSettings.type);
                        }
                    }
                }

                // The chests are opened in one batch job, and only when at least one chest was
                // found.
                if (chestsTypes.Count > 0)
                {
                    var jobOpen = new ZJobChestOpenMany(chestsTypes);

                    yield return ScheduleAndWaitJob(jobOpen);
                }
            }

            // Fetched only after any chest opening has finished, so callers get the answer once
            // the chests are open.
            Fetch(_ans);
        }
    }


    /// <summary>
    /// Collects an offer's price by running the coroutine registered for its price type, then
    /// answers with whether that succeeded.
    /// </summary>
    public class ZJobOfferPayPrice : ZJob<ZAnsSimple>
    {
        /// <summary>
        /// Maps each price type to its payment coroutine. Each coroutine may set _payResult, which
        /// CoExecute reports once the coroutine ends.
        /// </summary>
        private Dictionary<ZOfferPriceType, System.Func<IEnumerator>> _offerPayMethods;
        private bool _payResult;
        private ZOfferSettings _offerSettings;
        private string _dungeonKingsSite = "https://www.facebook.com/SampleStudioPage/";


        public ZJobOfferPayPrice(ZOfferSettings offerSettings)
        {
            _offerSettings = offerSettings;

            // A price type with no entry here makes the lookup in CoExecute throw
            // KeyNotFoundException.
            _offerPayMethods = new Dictionary<ZOfferPriceType, System.Func<IEnumerator>>()
            {
                {ZOfferPriceType.ShareFb, CoOpenFacebook },
                {ZOfferPriceType.WatchYoutube, CoOpenYoutube },
                {ZOfferPriceType.WatchAd, CoWatchAdVideo },
                {ZOfferPriceType.InApp, CoPayMoney }
            };
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            // Reset so that a route ending without setting it, such as a cancelled purchase,
            // reports failure.
            _payResult = false;

            // For the whole payment the activity manager is disabled and the executing indicator
            // is started; both are undone in reverse order afterwards.
            ZNewGlob<ZActivityManager>.instance.Disable();

            ZNewGlob<ZUiRequestExecutingChecker>.instance.StartExecuting();

            yield return _offerPayMethods[_offerSettings.priceType].Invoke();

            ZNewGlob<ZUiRequestExecutingChecker>.instance.FinishExecuting();

            ZNewGlob<ZActivityManager>.instance.Enable();

            Fetch(new ZAnsSimple(_payResult));
            
        }


        private IEnumerator CoOpenFacebook()
        {
            // Logs in first when needed. If login fails, loggedIn stays false, no share is
            // attempted and _payResult stays false.
            bool loggedIn = ZNewGlob<JalriNor.Facebook.ZFacebookManager>.instance.isLoggedIn;

            if (!loggedIn)
            {
                JalriNor.Facebook.ZFacebookJobLogin jobFbLogin = new JalriNor.Facebook.ZFacebookJobLogin();

                yield return ScheduleAndWaitJob(jobFbLogin);

                loggedIn = jobFbLogin.ans.isSuccessful;
            }


            if (loggedIn)
            {
                var messageId = "facebook_share_post";
                // The localized share text gets the player's current level as its first format
                // argument.
                var message = string.Format(JalriNor.Localization.ZLocalization.String(messageId), ZNewGlob<ZProgressManager>.instance.currentLevel);

                JalriNor.Facebook.ZFacebookJobFeedShare shareJob =
                    new JalriNor.Facebook.ZFacebookJobFeedShare(
                        ZNewGlob<JalriNor.Facebook.ZFacebookManager>.instance.userId,
                        new System.Uri(_dungeonKingsSite),
                        message,
                        "",
                        ""
                    );

                yield return ScheduleAndWaitJob(shareJob);

                // The payment counts only if the share job itself succeeds.
                _payResult = shareJob.ans.isSuccessful;
            }
        }


        private IEnumerator CoOpenYoutube()
        {
            // Waits one frame, then opens the URL. Opening it counts as paid; nothing checks that
            // anything was watched.
            yield return null;

            Application.OpenURL(ZNewGlob<ZOfferManager>.instance.urlYouTube);
            _payResult = true;
        }


        private IEnumerator CoWatchAdVideo()
        {
            Ad.Client.ZJobAdShow jobAdShow = new Ad.Client.ZJobAdShow ("accept_offer");

            yield return ScheduleAndWaitJob(jobAdShow);


            // Succeeds exactly when the ad job reports success.
            _payResult = jobAdShow.ans.isSuccessful;
        }

        private IEnumerator CoPayMoney()
        {
            
            JalriNor.Purchase.ZPurchaseJobBuy job = new JalriNor.Purchase.ZPurchaseJobBuy(_offerSettings.priceOffer);

            yield return ScheduleAndWaitJob(job);

            // Result codes: ok pays and shows a success box. cancelled shows nothing and leaves
            // _payResult false. Any other code shows a failure box and reports false.
            if (job.ans.code == "ok")
            {
                _payResult = true;

                Menu.Jobs.ZJobShowMessageBox msgJob = new Menu.Jobs.ZJobShowMessageBox(
                    "shop_buy_success_text",
                    "shop_buy_success_header",
                    Menu.Common.ZMessageBoxButtons.Ok
                );

                yield return ScheduleAndWaitJob(msgJob);
            }
            else if (job.ans.code != "cancelled")
            {
                Menu.Jobs.ZJobShowMessageBox msgJob = new Menu.Jobs.ZJobShowMessageBox(
                    "shop_buy_fail_text",
                    "shop_buy_fail_header",
                    Menu.Common.ZMessageBoxButtons.Ok
                );

                yield return ScheduleAndWaitJob(msgJob);

                _payResult = false;
            }
        }
    }
}
