/*
 * Runs the hammer power-up as a coroutine job. DoUse puts an aim on each monster whose id is in
 * _targets and waits for the first click. It then removes the aims, publishes a hammer command for
 * that monster on the gameplay bus, and waits for _powerUpUsed before setting _result to true.
 * CancelJob stops the coroutine, fetches a false answer, raises the deactivated event and asks the
 * app-logic bus to return one hammer to the profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Core;
using JalriNor;
using JalriNor.Global;
using ZJobGpPowerUpUse = FenriNo.Common.Jobs.PowerUp.ZJobGpPowerUpUse;

namespace FenriNo.Gameplay.Job
{
    public class ZJobGpPowerUpHammerUse : ZJobGpPowerUpUse
    {
        /// <summary>
        /// Set by the first aim click; DoUse polls it to leave its first wait.
        /// </summary>
        private bool _targetSelected;
        private ZGameplayId _target;

        /// <summary>
        /// Monsters that got an aim and a click handler in DoUse; null until DoUse runs.
        /// </summary>
        private List<ZMonsterBaseViewController> _aims;

        public override ZGpPowerUpType powerUpType => ZGpPowerUpType.Hammer;

        protected override void DoFetch(ZAnsSimple ans)
        {
            // Hides the aims and detaches the handlers before the base fetch, so a job that ends
            // while still waiting for a pick leaves no marked monster behind.
            if (_aims != null)
            {
                for (int i = 0; i < _aims.Count; i++)
                {
                    _aims[i].HideAim();
                    _aims[i].clicked -= OnAimSelected;    
                }
            }

            base.DoFetch(ans);
        }

        protected override IEnumerator DoUse()
        {
            this.SendEvent("hammer_activated");
            _aims = new List<ZMonsterBaseViewController>();
            foreach (var monster in _roomViewController.GetObjects<ZMonsterBaseViewController>())
            {
                if (_targets.Contains(monster.settings.id))
                {
                    monster.ShowAim();
                    monster.clicked += OnAimSelected;
                    _aims.Add(monster);
                }
            }
            
            yield return new WaitWhile(() => _targetSelected == false);
            
            for (int i = 0; i < _aims.Count; i++)
            {
                _aims[i].HideAim();
                _aims[i].clicked -= OnAimSelected;    
            }
            
            var command = new ZGpCmdGpPowerUpHammerUse
            {
                powerUpType = ZGpPowerUpType.Hammer,
                targetId = _target
            };

            ZCommandBus.GetBus("gameplay").Publish(command);

            yield return new WaitWhile(() => _powerUpUsed == false);
            
            _result = true;
        }
        
        private void OnAimSelected(ZRoomItemViewController itemViewController)
        {
            // Only the first click counts; any later click that arrives before the handlers are
            // removed is ignored.
            if (!_targetSelected)
            {
                _targetSelected = true;

                // DoUse attaches this handler only to monster view controllers, and this cast
                // relies on that.
                var monster = (ZMonsterBaseViewController) itemViewController;
                _target = monster.settings.id;
            }
        }

        public void CancelJob()
        {
            StopAllCoroutines();
            
            Fetch(new ZAnsSimple(false));
            this.SendEvent("hammer_deactivated");

            // Gives one hammer back to the profile, because a cancelled use is treated as not
            // spent.
            var command = new ZProfileCmdTryEarnPowerUp
            {
                count = 1, 
                powerUpType = powerUpType,
                source = "gameplay"
            };

            ZCommandBus.GetBus("appLogic").Publish(command);
        }
    }
}
