/*
 * Owns a profile data provider and an ordered list of profile systems and drives their lifecycle
 * together. Setup prepares the provider, then each system. Begin and End fan out to the systems in
 * list order, and Cleanup tears the systems down before the provider. The holder passes itself to
 * each system, so systems can look up one another through GetSystem.
 */
using System.Collections.Generic;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Network.Service.Profile.Common;

namespace FenriNo.AppLogic.Profile.Common
{
    public class ZProfileSystemHolder<TProfileData> where TProfileData : ZProfile, new()
    {
        private ZProfileDataProvider<TProfileData>     _dataProvider;
        private List<ZProfileSystemT<TProfileData>>    _systems;

        public ZProfileSystemHolder(ZProfileDataProvider<TProfileData> dataProvider)
        {
            _dataProvider = dataProvider;
            _systems = new List<ZProfileSystemT<TProfileData>>();
        }

        public void Setup(
            TProfileData profileData,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent>       eventDispatcher,
            ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher,
            params ZProfileSystemT<TProfileData>[] systems)
        {
            // The provider is set up before any system so that each system's DoSetup can already
            // read the profile data.
            _dataProvider.Setup(profileData);
            // Any systems from an earlier Setup are dropped from the list here without their
            // Cleanup being called.
            _systems.Clear();
            _systems.AddRange(systems);
            foreach (var system in _systems)
                system.Setup(this, _dataProvider, eventDispatcher, commandDispatcher);
        }

        public void Cleanup()
        {
            foreach (var system in _systems)
                system.Cleanup();
            _systems.Clear();
            // The provider is cleaned last, so systems can still reach the data in their
            // DoCleanup.
            _dataProvider.Cleanup();
        }

        public void Begin()
        {
            foreach (var system in _systems)
                system.Begin();
        }

        public void End()
        {
            foreach (var system in _systems)
                system.End();
        }

        public TSystem GetSystem<TSystem>() where TSystem : ZProfileSystemT<TProfileData>
        {
            // Matching is by exact full type name, so asking for a base class of a registered
            // system returns null. With two systems of the same type, the first one in the list
            // wins.
            var system = _systems.Find(x => x.GetType().FullName == typeof(TSystem).FullName) ;
            return system as TSystem;
        }

        public ZProfileSystemT<TProfileData>[] GetSystems()
        {
            // The array is a copy, so callers cannot add to or remove from the internal list.
            return _systems.ToArray();
        }
    }
}
