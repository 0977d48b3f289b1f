/*
 * Aggregates every per-feature profile section into one serializable object on top of the shared
 * base fields. The constructor allocates each section, so a new instance has no null sections.
 * Clone builds a fresh instance and fills it with copies of the base id, the last-active time and
 * the Facebook user id. It also fills it with each section's own Clone result, giving a copy whose
 * sections do not share references with the source.
 */
using System;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.AppLogic.Progress.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pvp.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.User.Common.Profile;

namespace FenriNo.AppLogic.Profile.Common
{
    /// <summary>
    /// Implements ICloneable, so Clone returns object and callers cast the result back to
    /// ZProfileData.
    /// </summary>
    [Serializable]
    public class ZProfileData : FenriNo.Profile.Data.ZProfileDataBase, ICloneable
    {
        //---Data sub-structures  
        public ZProfileDataUser                   user;
        public ZProfileDataHero                   hero;
        public ZProfileDataProgress               progress;
        public ZProfileDataConsumables            consumables;
        public ZProfileDataDungeon                dungeon;
        public ZProfileDataUpgrades               upgrades;
        public ZProfileDataShield                 shield;
        public ZProfileDataRitual                 ritual;
        public ZProfileDataLeague                 league;
        public ZProfileDataChest                  chest;
        public ZProfileDataDefence                defence;
        public ZProfileDataMissions               missions;      
        public ZProfileDataTutorial               tutorial;
        public ZProfileDataAnalytics              analytics;
        public ZProfileDataOffer                  offer;
        
        public ZProfileDataPve                    pve;
        public ZProfileDataPvp                    pvp;
        //---

        public ZProfileData()
        {
            // Each section is created here rather than left null because Clone calls Clone on
            // every section without a null check. A section set to null after construction makes
            // Clone throw a NullReferenceException.
            user                  = new ZProfileDataUser();
            hero                  = new ZProfileDataHero();
            progress              = new ZProfileDataProgress();
            consumables           = new ZProfileDataConsumables();
            dungeon               = new ZProfileDataDungeon();
            upgrades              = new ZProfileDataUpgrades();
            shield                = new ZProfileDataShield();
            ritual                = new ZProfileDataRitual();
            league                = new ZProfileDataLeague();
            chest                 = new ZProfileDataChest();
            defence               = new ZProfileDataDefence();
            missions              = new ZProfileDataMissions();
            tutorial              = new ZProfileDataTutorial();
            analytics             = new ZProfileDataAnalytics();
            offer                 = new ZProfileDataOffer();

            pve                   = new ZProfileDataPve();
            pvp                   = new ZProfileDataPvp();
        }

        /// <summary>
        /// Clone runs the parameterless constructor first, then the object initializer replaces
        /// every section with a clone, so the sections the constructor allocated are discarded.
        /// Each result is cast with as, so if a section's Clone returns a different type, that
        /// field becomes null instead of raising an error. Any field added to this class must also
        /// be listed here, or the copy will hold the constructor's fresh default instead of the
        /// source's value.
        /// </summary>
        public object Clone()
        {
            // A null or empty id becomes string.Empty, and the Facebook user id is treated the
            // same way: a source id of null yields a clone id of "". The social object is rebuilt
            // with only facebook.userId set, so social and social.facebook must be non-null on the
            // source.
            return new ZProfileData()
            {
                id             = string.IsNullOrEmpty(id) ? string.Empty : string.Copy(id),
                lastActiveTime = lastActiveTime,
                social = new JalriNor.Network.Service.Profile.Common.Social.ZProfileSocialNetworks()
                {
                    facebook = new JalriNor.Network.Service.Profile.Common.Social.ZProfileSocialNetworkFacebook()
                    {
                        userId = string.IsNullOrEmpty(social.facebook.userId) ? string.Empty : string.Copy(social.facebook.userId),
                    },
                },

                user = user.Clone() as ZProfileDataUser,
                hero = hero.Clone() as ZProfileDataHero,
                progress = progress.Clone() as ZProfileDataProgress,
                consumables = consumables.Clone() as ZProfileDataConsumables,
                dungeon = dungeon.Clone() as ZProfileDataDungeon,
                upgrades = upgrades.Clone() as ZProfileDataUpgrades,
                shield = shield.Clone() as ZProfileDataShield,
                ritual = ritual.Clone() as ZProfileDataRitual,
                league = league.Clone() as ZProfileDataLeague,
                chest = chest.Clone() as ZProfileDataChest,
                defence = defence.Clone() as ZProfileDataDefence,
                missions = missions.Clone() as ZProfileDataMissions,
                tutorial = tutorial.Clone() as ZProfileDataTutorial,
                analytics = analytics.Clone() as ZProfileDataAnalytics,
                offer = offer.Clone() as ZProfileDataOffer,

                pve = pve.Clone() as ZProfileDataPve,
                pvp = pvp.Clone() as ZProfileDataPvp,
            };
        }
    }
}
