/*
 * Uses the blizzard power-up without any target picking: DoUse publishes a blizzard command that
 * carries the preset _targets on the "gameplay" bus, then waits for _powerUpUsed before it reports
 * success.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using ZJobGpPowerUpUse = FenriNo.Common.Jobs.PowerUp.ZJobGpPowerUpUse;

namespace FenriNo.Gameplay.Job
{
    public class ZJobGpPowerUpBlizzardUse : ZJobGpPowerUpUse
    {
        public override ZGpPowerUpType powerUpType => ZGpPowerUpType.Blizzard;

        /// <summary>
        /// Uses the preset targets. _result is set only after _powerUpUsed turns true.
        /// </summary>
        protected override IEnumerator DoUse()
        {
            var command = new ZGpCmdGpPowerUpBlizzardUse
            {
                powerUpType = ZGpPowerUpType.Blizzard,
                targets = _targets,
            };

            ZCommandBus.GetBus("gameplay").Publish(command);

            // Checks every frame; as long as _powerUpUsed stays false, the coroutine keeps waiting
            // and _result is never set.
            yield return new WaitWhile(() => _powerUpUsed == false);
            
            _result = true;
        }
    }
}
