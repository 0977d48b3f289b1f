/*
 * Lets the player pick one monster as the hammer's target. The base job first spends the power-up
 * and collects the valid target ids. DoUse then puts an aim on each matching monster view and
 * subscribes to its click. It waits for the first click, removes every aim, publishes the hammer
 * command for the chosen id, and waits for the base's used flag before setting a true result.
 * DoFetch and CancelJob also take the aims down, so click subscriptions end with the job.
 * CancelJob additionally stops the coroutines and gives one power-up back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Commands;
using FenriNo.Gameplay.Controller;
using JalriNor;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Gameplay.View.Dungeon;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

namespace FenriNo.Common.Jobs.PowerUp
{
    public class ZJobGpPowerUpHammerUse : ZJobGpPowerUpUse
    {
        /// <summary>
        /// Set by the first click only; any later clicks are ignored.
        /// </summary>
        private bool _targetSelected;
        private ZGameplayId _target;
        /// <summary>
        /// Kept so DoFetch can unsubscribe and hide aims if the job is fetched while still waiting
        /// for a click.
        /// </summary>
        private List<ZMonsterBaseViewController> _aims;
        public override ZGpPowerUpType powerUpType => ZGpPowerUpType.Hammer;

        protected override void DoFetch(ZAnsSimple ans)
        {
            // Null when the job ends before DoUse ran, e.g. when the profile has no hammer to
            // spend.
            if (_aims != null)
            {
                for (int i = 0; i < _aims.Count; i++)
                {
                    _aims[i].HideAim();
                    _aims[i].clicked -= OnAimSelected;
                }
            }
            // The base DoFetch unregisters the gameplay event handlers.
            base.DoFetch(ans);
        }

        protected override IEnumerator DoUse()
        {
            _aims = new List<ZMonsterBaseViewController>();
            foreach (var itemViewController in _roomViewController.GetObjects<ZMonsterBaseViewController>())
            {
                // Only monsters whose settings id is among the base's calculated targets become
                // selectable.
                if (_targets.Contains(itemViewController.settings.id))
                {
                    itemViewController.ShowAim();
                    itemViewController.clicked += OnAimSelected;
                    _aims.Add(itemViewController);
                }
            }

            // No timeout: the wait ends only on a click, or when CancelJob stops the coroutine.
            yield return new WaitWhile(() => !_targetSelected);

            for (int i = 0; i < _aims.Count; i++)
            {
                _aims[i].HideAim();
                _aims[i].clicked -= OnAimSelected;
            }
            
            // _target holds the id recorded by OnAimSelected.
            var powerUpUseCmd = new ZGpCmdGpPowerUpHammerUse {targetId = _target, powerUpType = ZGpPowerUpType.Hammer};
            ZCommandBus.GetBus("gameplay").Publish(powerUpUseCmd);
            yield return new WaitWhile(() => !_powerUpUsed);
            _result = true;
        }

        private void OnAimSelected(ZRoomItemViewController itemViewController)
        {
            if (!_targetSelected)
            {
                _targetSelected = true;
                // The cast holds because only ZMonsterBaseViewController instances were subscribed
                // in DoUse.
                _target = ((ZMonsterBaseViewController) itemViewController).settings.id;
            }
        }

        public void CancelJob()
        {
            StopAllCoroutines();
            Fetch(new ZAnsSimple(false));
            // back balance for free player power up
            var command = new ZProfileCmdTryEarnPowerUp {count = 1, powerUpType = powerUpType};
            ZNewGlob<ZCommandBus>.instance.Publish(command);
        }

    }
}
