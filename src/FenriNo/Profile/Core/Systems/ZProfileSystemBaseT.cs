/*
 * Base for profile systems. It keeps the provider, profile data and both dispatchers handed to its
 * constructor. PublishEvents saves the profile once per call when there is a provider, then stamps
 * each non-null event with the profile id and publishes it. PublishCommands stamps and publishes
 * commands the same way but never saves. A null provider skips the save, and a null dispatcher
 * skips publishing.
 */
namespace FenriNo.Profile.Core.Systems
{
	using System.Collections.Generic;
	using FenriNo.AppLogic.Profile.Common;
	using FenriNo.Profile.Core.Provider;
	using FenriNo.Profile.Data;
	using FenriNo.Skeleton.Commands;
	using FenriNo.Skeleton.Events;
	using FenriNo.Skeleton.Messages;

	/// <summary>
	/// A profile system that gets its profile, provider and buses when it is made. Events it
	/// publishes save the profile through the provider first, then go out stamped with the
	/// profile id.
	/// </summary>
	public abstract class ZProfileSystemBase<TProfileData> : ZProfileSystemBase
		where TProfileData : ZProfileDataBase, new()
	{
		protected ZIProfileDataProvider<TProfileData> _provider;
		protected TProfileData _profileData;
		protected ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;
		protected ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> _commandDispatcher;

		protected ZProfileSystemBase(
			ZIProfileDataProvider<TProfileData> provider,
			TProfileData profileData,
			ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher,
			ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher)
		{
			_provider = provider;
			_profileData = profileData;
			_eventDispatcher = eventDispatcher;
			_commandDispatcher = commandDispatcher;
		}

		protected void PublishEvents(List<ZProfileEvent> events)
		{
			// The list is copied to an array so both overloads share the same save-then-publish
			// path.
			PublishEvents(events.ToArray());
		}

		protected void PublishEvents(params ZProfileEvent[] events)
		{
			if (_provider != null)
			{
				// The save runs once per call, before any event goes out, even when the array is
				// empty or there is no event dispatcher.
				_provider.Save(_profileData);
			}
			if (_eventDispatcher == null)
				return;
			foreach (var profileEvent in events)
			{
				// Null entries are skipped without stopping the rest of the batch.
				if (profileEvent == null)
					continue;
				// The event object itself is changed, so the caller's instance carries the profile
				// id afterwards.
				profileEvent.profileId = _profileData.id;
				_eventDispatcher.Publish(profileEvent);
			}
		}

		protected void PublishCommands(params ZProfileCmd[] commands)
		{
			if (_commandDispatcher == null)
				return;
			foreach (var command in commands)
			{
				if (command == null)
					continue;
				// Publishing commands does not save the profile.
				command.profileId = _profileData.id;
				_commandDispatcher.Publish(command);
			}
		}
	}
}
