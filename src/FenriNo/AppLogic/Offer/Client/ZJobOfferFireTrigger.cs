/*
 * Fires an offer trigger as a job: the coroutine publishes the trigger-fire command on the
 * "appLogic" command bus, waits until Handle has stored the matching handled event from the
 * "appLogic" event bus, then shows each activated offer in turn before completing.
 */
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Offer.Client
{
    public class ZJobOfferFireTrigger
        : JalriNor.ZJob<JalriNor.ZAnsSimple>
        , FenriNo.Skeleton.Events.ZIEventHandler<FenriNo.AppLogic.Offer.Common.Profile.ZProfileEventOfferTriggerFireHandled>
    {
        private readonly string _triggerId;
        private ZProfileEventOfferTriggerFireHandled _resultMessage;


        public ZJobOfferFireTrigger(string triggerId)
        {
            _triggerId = triggerId;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventOfferTriggerFireHandled message)
        {
            _resultMessage = message;
        }

        private System.Collections.IEnumerator CoExecute()
        {
            FenriNo.Common.Messaging.ZEventBus appLogicEventBus = ZEventBus.GetBus("appLogic");
            // Registering before publishing means a reply raised while Publish runs still reaches
            // Handle.
            appLogicEventBus.RegisterHandler<ZProfileEventOfferTriggerFireHandled>(this);

            var command = new ZProfileCmdOfferTriggerFire()
            {
                triggerId = _triggerId
            };

            ZCommandBus.GetBus("appLogic").Publish(command);

            // Checked each frame; the job does not finish until a reply has arrived.
            yield return new UnityEngine.WaitWhile(() => _resultMessage == null);

            if(_resultMessage.activatedOffers.Count > 0)
            {
                foreach(var offerId in _resultMessage.activatedOffers)
                {
                    ZJobOfferShow jobShowOffer = new ZJobOfferShow(offerId);
                    // Each show job must finish before the next offer is scheduled.
                    yield return ScheduleAndWaitJob(jobShowOffer);
                }
            }

            Fetch(new JalriNor.ZAnsSimple(true));
        }
    }
}
