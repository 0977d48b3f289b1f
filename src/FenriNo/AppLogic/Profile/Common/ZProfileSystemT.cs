/*
 * Provides the base class for a single profile feature system managed by ZProfileSystemHolder.
 * Setup stores the holder, data provider and both dispatchers and then calls the DoSetup hook.
 * Cleanup calls DoCleanup and then clears those references. Begin and End wrap their hooks and
 * update _isBegun. Subclasses report changes through PublishEvents, which saves through the
 * provider and then dispatches, and through PublishCommands, which only dispatches. Each published
 * event and command is stamped with the current profile id.
 */
using System.Collections.Generic;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Network.Service.Profile.Common;

namespace FenriNo.AppLogic.Profile.Common
{
    public abstract class ZProfileSystemT<TProfileData> where TProfileData : ZProfile, new() 
    {
        /// <summary>
        /// The flag is set only after DoBegin returns and cleared only after DoEnd returns, so it
        /// still reads false inside DoBegin and true inside DoEnd.
        /// </summary>
        protected bool                          _isBegun;
        protected ZProfileSystemHolder<TProfileData>                _holder;
        protected ZProfileDataProvider<TProfileData>                _dataProvider;
        protected ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>          _eventDispatcher;
        protected ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand>    _commandDispatcher;

        //---SETUP  
        public void Setup(
            ZProfileSystemHolder<TProfileData> holder,
            ZProfileDataProvider<TProfileData> dataProvider,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>       eventDispatcher,
            ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher)
        {
            _holder          = holder;
            _dataProvider    = dataProvider;
            _eventDispatcher = eventDispatcher;
            _commandDispatcher = commandDispatcher;
            // The hook runs after all references are assigned, so overrides can already use the
            // provider and dispatchers.
            DoSetup();
        }

        public void Cleanup()
        {
            // The hook runs before the references are cleared, so overrides can still use them.
            DoCleanup();
            _holder            = null;
            _dataProvider      = null;
            _eventDispatcher   = null;
            _commandDispatcher = null;
        }

        //---MISC
        public void Begin()
        {
            DoBegin();
            _isBegun = true;
        }

        public void End()
        {
            DoEnd();
            _isBegun = false;
        }

        //---PROTECTED
        protected virtual void DoSetup()
        {
        }

        protected virtual void DoCleanup()
        {
        }

        protected virtual void DoBegin()
        {
        }

        protected virtual void DoEnd()
        {
        }

        protected void PublishEvents(List<ZProfileEvent> sessionEvents)
        {
            // The list is copied to an array, so a null list throws here before anything is saved.
            PublishEvents(sessionEvents.ToArray());
        }

        /// <summary>
        /// Save receives the whole array, nulls included, and may skip persisting it if
        /// saveCondition rejects it. Dispatch happens even when the save was skipped. Without an
        /// event dispatcher, events are saved but not published.
        /// </summary>
        protected void PublishEvents(params ZProfileEvent[] sessionEvents)
        {
            _dataProvider.Save(sessionEvents);

            if (_eventDispatcher != null)
            {
                foreach (var sessionEvent in sessionEvents)
                {
                    if (sessionEvent == null)
                        continue;

                    // The profile id is written onto the event itself before publishing. This
                    // requires Setup to have run, because _dataProvider and its data are
                    // dereferenced here.
                    sessionEvent.profileId = _dataProvider.data.id;
                    _eventDispatcher.Publish(sessionEvent);
                }
            }
        }

        protected void PublishCommands(List<ZProfileCmd> commands)
        {
            PublishCommands(commands.ToArray());
        }

        /// <summary>
        /// Commands are never saved; with no command dispatcher they are dropped, and null entries
        /// are skipped.
        /// </summary>
        protected void PublishCommands(params ZProfileCmd[] commands)
        {
            if (_commandDispatcher != null)
            {
                foreach (var command in commands)
                {
                    if (command == null)
                        continue;

                    command.profileId = _dataProvider.data.id;
                    _commandDispatcher.Publish(command);
                }
            }
        }
    }
}
