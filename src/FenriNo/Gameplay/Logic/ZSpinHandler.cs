/*
 * Turns a spin command into a success flag and a result value, then publishes both in a spin-done
 * event on the "gameplay" bus. When the command carries a forced outcome, that outcome is used and
 * a result is drawn to match it. Otherwise, a bonus probability from the smart-orb-stealing
 * settings, chosen by the command's index, raises the chance of success. The result is kept at or
 * below the command's probability on success and above it on failure.
 */
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Settings.Gameplay;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.Logic
{
    public class ZSpinHandler :
        JalriNor.Skeleton.ZNewGlob<ZSpinHandler>,
        ZICommandHandler<ZGpCmdSpin>
    {
        protected override void DoLoad()
        {
            ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdSpin>(this);
        }

        public void Handle(ZGpCmdSpin message)
        {
            // These starting values are overwritten by both branches below.
            float result = 0f;
            bool success = result <= message.probability;
            
            if (message.expectedResult.HasValue)
            {
                success = message.expectedResult.Value;
                if (success)
                {
                    // Forced success: the result is the probability scaled by Random0_1, e.g.
                    // probability 0.3 and draw 0.5 give 0.15.
                    result = message.probability * JalriNor.ZMath.Random0_1();
                }
                else
                {
                    // Forced failure: the result lies at or above the probability, e.g.
                    // probability 0.3 and draw 0.5 give 0.3 + 0.7 × 0.5 = 0.65.
                    result = message.probability + (1 - message.probability) * JalriNor.ZMath.Random0_1();
                }
            }
            else
            {
                float stealingProbability =
                    ZSettingsManager.instance.GetSettings<FenriNo.Settings.Gameplay.ZSmartOrbStealingSettings>().GetProbability(message.index);
                // The bonus is added and capped at 1, e.g. probability 0.3 plus bonus 0.2 gives
                // 0.5.
                var newProbability = JalriNor.ZMath.ClampMax(message.probability + stealingProbability, 1f);
                var roll = JalriNor.ZMath.Random0_1();
                success = roll <= newProbability;
                
                if (!success)
                {
                    // On failure the roll is above the raised probability, so it is also above the
                    // command's own probability.
                    result = roll;
                }
                else if (roll <= message.probability)
                {
                    result = roll;
                }
                else
                {
                    // Success that came only from the bonus, e.g. roll 0.4 with probability 0.3
                    // and raised probability 0.5: the result is redrawn as a random fraction of
                    // 0.3, so it stays at or below the command's probability, as on any other
                    // success.
                    result = JalriNor.ZMath.Random0_1() * message.probability;
                }
            }

            var eventSpinDone = new ZGpEventSpinDone
            {
                gameplayModeType = message.gameplayModeType,
                rewards = message.rewards,
                isSuccessful = success,
                result = result
            };
            
            ZEventBus.GetBus("gameplay").Publish(eventSpinDone);
        }
    }
}
