/*
 * Runs the offer profile system with a tutorial status chosen per test. A lobby or out-of-gems
 * trigger command is sent through the bed, then accept or decline decisions follow. The tests
 * check the handled events, the rewards granted through the consumables and reward systems, and
 * the offer section's current offers and node maps.
 */
using System.Linq;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Offer.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Tests.Profile;
using Xunit;

namespace FenriNo.Tests.Offer
{
    /// <summary>
    /// The offer profile system over the shipped offer settings: a trigger fires the offers whose
    /// conditions hold, and an accepted offer enrolls its rewards and moves on in the nodes map.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZOfferSystemTests
    {
        /// <summary>
        /// The tutorial status is set before Join, so the offer system sees it from the start.
        /// </summary>
        private static ProfileTestBed Start(ZProfileDataTutorial.Status tutorialStatus)
        {
            var bed = new ProfileTestBed();
            bed.profile.tutorial.status = tutorialStatus;
            bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemOffer());
            return bed;
        }

        [Fact]
        public void AFiredTriggerActivatesAnOfferWhoseAcceptanceEnrollsItsRewards()
        {
            using (var bed = Start(ZProfileDataTutorial.Status.Completed))
            {
                // Firing the lobby trigger records one handled event that lists the offers it
                // activated.
                bed.Publish(new ZProfileCmdOfferTriggerFire { triggerId = ZOfferTriggerName.lobby });

                var handled = Assert.Single(bed.Events<ZProfileEventOfferTriggerFireHandled>());
                // The one-time map's node offers the starter pack (the higher priority) once the
                // player has logged in; the time-limited node offers the video offer.
                Assert.Equal(new[] { "starter_pack", "gold_video_offer" }, handled.activatedOffers);
                // Current offers are kept per offer type, so one-time and time-limited offers are
                // tracked apart.
                Assert.Equal("starter_pack", bed.profile.offer.currentActiveOffers[ZOfferType.OneTime]);

                // Only an accepting decision that names the current offer of the matching type
                // grants rewards.
                bed.Publish(new ZProfileCmdOfferGotDecision { offerType = ZOfferType.OneTime, offerId = "starter_pack", isAccepted = true });

                var consumed = Assert.Single(bed.Events<ZProfileEventOfferRewardsConsumed>());
                Assert.Equal("starter_pack", consumed.offerid);
                // These totals come from the starter pack's rewards added to the new bed's
                // profile.
                Assert.Equal(50, bed.profile.consumables.gems);
                Assert.Equal(1000, bed.profile.consumables.gold);
                // Accepting clears the one-time slot and records when the decision was made.
                Assert.Null(bed.profile.offer.currentActiveOffers[ZOfferType.OneTime]);
                Assert.True(bed.profile.offer.offerDecisionTime.ContainsKey("starter_pack"));
            }
        }

        [Fact]
        public void OffersStayInactiveWhileTheTutorialRuns()
        {
            using (var bed = Start(ZProfileDataTutorial.Status.InProgress))
            {
                bed.Publish(new ZProfileCmdOfferTriggerFire { triggerId = ZOfferTriggerName.lobby });

                Assert.Empty(bed.Events<ZProfileEventOfferTriggerFireHandled>());
                // While the tutorial runs, the trigger is not handled at all, and not even the
                // login count moves.
                Assert.Equal(0, bed.profile.offer.loginsCount);
            }
        }

        [Fact]
        public void AnOfferWhoseConditionFailsIsNotActivated()
        {
            using (var bed = Start(ZProfileDataTutorial.Status.Completed))
            {
                // The gems offer is for players with fewer than 50 gems.
                bed.profile.consumables.gems = 80;

                // The out-of-gems trigger looks at the gems offer's condition, which 80 gems
                // fails.
                bed.Publish(new ZProfileCmdOfferTriggerFire { triggerId = ZOfferTriggerName.outOfGems });

                var handled = Assert.Single(bed.Events<ZProfileEventOfferTriggerFireHandled>());
                // The trigger is still handled, but the entry for the offer that was not activated
                // is an empty string.
                Assert.Equal(new[] { string.Empty }, handled.activatedOffers);
                Assert.Null(bed.profile.offer.currentActiveOffers[ZOfferType.TimeLimited]);
            }
        }

        [Fact]
        public void ADecisionOnAnOfferThatIsNotCurrentIsIgnored()
        {
            using (var bed = Start(ZProfileDataTutorial.Status.Completed))
            {
                bed.Publish(new ZProfileCmdOfferTriggerFire { triggerId = ZOfferTriggerName.lobby });

                // starter_pack is current for OneTime, not TimeLimited, so this decision matches
                // nothing and grants nothing.
                bed.Publish(new ZProfileCmdOfferGotDecision { offerType = ZOfferType.TimeLimited, offerId = "starter_pack", isAccepted = true });

                Assert.Empty(bed.Events<ZProfileEventOfferRewardsConsumed>());
                Assert.Equal(0, bed.profile.consumables.gems);
                // The time-limited offer from the lobby trigger stays current.
                Assert.Equal("gold_video_offer", bed.profile.offer.currentActiveOffers[ZOfferType.TimeLimited]);
            }
        }

        [Fact]
        public void ADeclinedOfferMovesItsMapToTheNextSequenceWithoutRewards()
        {
            using (var bed = Start(ZProfileDataTutorial.Status.Completed))
            {
                bed.Publish(new ZProfileCmdOfferTriggerFire { triggerId = ZOfferTriggerName.lobby });
                // Firing the lobby trigger places the time-limited map on generic_1.
                Assert.Equal("generic_1", bed.profile.offer.nodeMapsInfo[ZOfferType.TimeLimited].currentNodeId);

                // Declining clears the current offer without granting rewards.
                bed.Publish(new ZProfileCmdOfferGotDecision { offerType = ZOfferType.TimeLimited, offerId = "gold_video_offer", isAccepted = false });

                Assert.Empty(bed.Events<ZProfileEventOfferRewardsConsumed>());
                Assert.Equal(0, bed.profile.consumables.gold);
                Assert.Null(bed.profile.offer.currentActiveOffers[ZOfferType.TimeLimited]);
                // The time-limited map has one sequence, so declining starts it over.
                Assert.Equal("generic_1", bed.profile.offer.nodeMapsInfo[ZOfferType.TimeLimited].currentNodeId);
            }
        }
    }
}
