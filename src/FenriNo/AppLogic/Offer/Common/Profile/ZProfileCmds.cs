using System;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Offer.Common.Profile
{
    // Check if current offer is suitable and decide weather apply or not
    [Serializable]
    public class ZProfileCmdOfferGotDecision : ZProfileCmd
    {
        public ZOfferType offerType;
        public string offerId;
        public bool isAccepted;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdOfferGotDecision profileCmd = toObject as ZProfileCmdOfferGotDecision;
            if (profileCmd != null)
            {
                profileCmd.offerType = offerType;
                profileCmd.isAccepted = isAccepted;
                // Null ids are copied as string.Empty.
                profileCmd.offerId = string.IsNullOrEmpty(offerId) ? string.Empty : string.Copy(offerId);
            }
        }
    }

    // Collecting all offers information that should do in give trigger node and calculating that trigger
    // In case when some offer is suitable would cause ZProfileCmdOfferGotDecision
    // If offer isn't applied, offer decision maker shoul send another ZProfileCmdOfferGotDecision with isAccepted = false
    [Serializable]
    public class ZProfileCmdOfferTriggerFire : ZProfileCmd
    {
        public string triggerId;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdOfferTriggerFire profileCmd = toObject as ZProfileCmdOfferTriggerFire;
            if (profileCmd != null)
            {
                profileCmd.triggerId = string.IsNullOrEmpty(triggerId) ? string.Empty : string.Copy(triggerId);
            }
        }
    }

    // looking for next offer that should be applied or finishing existen one
    [Serializable]
    public class ZProfileCmdUpdateOffersInfo : ZProfileCmd
    {
        public ZProfileCmdUpdateOffersInfo()
        {

        }
    }
}
