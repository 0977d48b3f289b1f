/*
 * Server-side tutorial state in the profile. It handles the cancel, step-start, step-complete,
 * reset and complete commands by updating the tutorial status and currentStep and publishing
 * matching profile events. When a gameplay game finishes while the player is still new_player, it
 * publishes a shield-remove command. DoSetup and DoCleanup register and unregister the same
 * handlers. DoBegin installs a save condition for new players, chooses the chest-type generator by
 * tutorial status and generates a next chest type if none is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using FenriNo.AppLogic.Chest.Common.Logic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.AppLogic.Tutorial.Common.Logic;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;

namespace FenriNo.AppLogic.Tutorial.Server.Profile
{
    public class ZProfileSystemTutorial : ZProfileSystemT<ZProfileData>,
                                          ZICommandHandler<ZProfileCmdTutorialCancel>,
                                          ZICommandHandler<ZProfileCmdTutorialStepStart>,
                                          ZICommandHandler<ZProfileCmdTutorialStepComplete>,
                                          ZICommandHandler<ZProfileCmdTutorialReset>,
                                          ZICommandHandler<ZProfileCmdTutorialComplete>,
                                          ZIEventHandler<ZGpEventGameFinished>
    {
        /// <summary>
        /// Steps that let the save condition save while the status is still new_player. They are
        /// compared as text with currentStep, which the step handlers fill with step.ToString().
        /// </summary>
        private List<string> _stepsWithSaveProfile = new List<string>{"8", "10", "15"};
        protected override void DoSetup()
        {
            // Without a command dispatcher no command handlers are registered, but the gameplay
            // event handler still is.
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTutorialCancel>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTutorialStepStart>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTutorialStepComplete>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTutorialReset>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTutorialComplete>(this);
            }

            ZEventBus.GetBus(ZBusTag.gameplay).RegisterHandler<ZGpEventGameFinished>(this);
        }

        protected override void DoCleanup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTutorialCancel>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTutorialStepStart>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTutorialStepComplete>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTutorialReset>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTutorialComplete>(this);
            }

            ZEventBus.GetBus(ZBusTag.gameplay).UnRegisterHandler<ZGpEventGameFinished>(this);
        }

        protected override void DoBegin()
        {
            if (_dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.new_player)
            {
                // Installed only when the profile begins as new_player; other statuses keep the
                // provider's existing save condition. The Cancel and Complete handlers set it back
                // to null.
                _dataProvider.saveCondition = events =>
                                              {
                                                  // && binds tighter than ||, so the step list is
                                                  // checked only for new_player, and canceled or
                                                  // completed always save. Example: new_player with
                                                  // currentStep "10" gives true, while currentStep "9"
                                                  // falls through to the event check.
                                                  var result = _dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.canceled ||
                                                               _dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.completed ||
                                                               _dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.new_player &&
                                                               _stepsWithSaveProfile.Contains(_dataProvider.data.tutorial.currentStep);
                                                  if (!result)
                                                  {
                                                      // Otherwise the profile still saves when the batch
                                                      // contains a step-started or step-completed event.
                                                      if (events.Any(x => x is ZProfileEventTutorialStepCompleted || x is ZProfileEventTutorialStepStarted))
                                                      {
                                                          result = true;
                                                      }
                                                  }

                                                  return result;
                                              };
            }

            // The generator is chosen here from the status at begin; no handler in this class
            // replaces it afterwards.
            var systemChest = _holder.GetSystem<ZProfileSystemChest>();
            if (_dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.new_player)
            {
                // The tutorial generator receives a delegate rather than the data, so it reads the
                // profile as it is when Generate runs.
                systemChest.nextChestGenerator = new ZNextChestTypeGeneratorTutorial(() => _dataProvider.data);
            }
            else
            {
                systemChest.nextChestGenerator = new ZNextChestTypeGeneratorBase(ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>(), () => _dataProvider.data);
            }

            // Generates only when the field is empty, so a stored next chest type is kept.
            if (string.IsNullOrEmpty(_dataProvider.data.chest.nextChestType))
            {
                _dataProvider.data.chest.nextChestType = systemChest.nextChestGenerator.Generate();
            }
        }

        public void Handle(ZProfileCmdTutorialCancel message)
        {
            _dataProvider.data.tutorial.status = ZProfileDataTutorial.Status.canceled;
            _dataProvider.saveCondition = null;
            PublishEvents(new ZProfileEventTutorialCancelled());
        }

        public void Handle(ZProfileCmdTutorialStepStart message)
        {
            List<ZProfileEvent> events = new List<ZProfileEvent>();
            // ZProfileEventTutorialStarted is added only when currentStep is still null or empty,
            // that is, on the first step start, and it comes before the step-started event in the
            // same batch.
            if (String.IsNullOrEmpty(_dataProvider.data.tutorial.currentStep))
            {
                events.Add(new ZProfileEventTutorialStarted());
            }
            _dataProvider.data.tutorial.currentStep = message.step.ToString();
            events.Add(new ZProfileEventTutorialStepStarted{step = message.step });
            PublishEvents(events);
        }

        public void Handle(ZProfileCmdTutorialStepComplete message)
        {
            // Only publishes the event; status and currentStep stay as they are.
            PublishEvents(new ZProfileEventTutorialStepCompleted{step = message.step });
        }

        public void Handle(ZProfileCmdTutorialReset message)
        {
            // Sets currentStep and puts the status back to new_player. Besides the reset event, it
            // publishes a step-started event for that step in the same batch.
            _dataProvider.data.tutorial.currentStep = message.step.ToString();
            _dataProvider.data.tutorial.status = ZProfileDataTutorial.Status.new_player;
            PublishEvents(new ZProfileEventTutorialReset(), new ZProfileEventTutorialStepStarted{step= message.step });
        }

        public void Handle(ZProfileCmdTutorialComplete message)
        {
            _dataProvider.data.tutorial.status = ZProfileDataTutorial.Status.completed;
            _dataProvider.saveCondition = null;
            PublishEvents(new ZProfileEventTutorialCompleted());
        }

        public void Handle(ZGpEventGameFinished message)
        {
            // A shield removal is published only while a dispatcher exists and the status is still
            // new_player.
            if (_commandDispatcher != null && _dataProvider.data.tutorial.status == ZProfileDataTutorial.Status.new_player)
            {
                var commandRemoveShield = new ZProfileCmdShieldRemove();
                _commandDispatcher.Publish(commandRemoveShield);
            }
        }
    }
}
