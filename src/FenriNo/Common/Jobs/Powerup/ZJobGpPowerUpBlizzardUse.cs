/*
 * Uses a blizzard on every target at once, with no player selection. DoUse publishes the blizzard
 * command with the base's full target list, waits for the base's used flag, then marks the result
 * true.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Common.Jobs.PowerUp;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Skeleton.Commands;
using FenriNo.Gameplay.Controller;
using JalriNor.Skeleton;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

namespace FenriNo.Common.Jobs.Powerup
{
    public class ZJobGpPowerUpBlizzardUse : ZJobGpPowerUpUse
    {
        public override ZGpPowerUpType powerUpType => ZGpPowerUpType.Blizzard;

        protected override IEnumerator DoUse()
        {
            var powerUpUseCmd = new ZGpCmdGpPowerUpBlizzardUse(){targets = _targets, powerUpType = ZGpPowerUpType.Blizzard};
            ZCommandBus.GetBus("gameplay").Publish(powerUpUseCmd);
            // _powerUpUsed is set by the base's handler for the blizzard used event.
            yield return new WaitWhile(() => !_powerUpUsed);

            _result = true;
        }
    }
}
