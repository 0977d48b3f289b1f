/*
 * Tracks a star rating for one game and reports it as game-finished and reward events. The rating
 * starts at three stars and drops as hero damage pushes health below per-star thresholds from the
 * stars settings. On each swipe it reads events that earlier handlers have already added to the
 * handle context. Damage events lower health and stars. A destroyed hero, a destroyed chest or map
 * obstacle, or a move onto an exit each call FinishGame. Gold, XP and orb probability are all
 * derived from the current star count, with the gameplay mode type deciding which rewards apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;
using JalriNor.Model;

namespace FenriNo.Gameplay.Logic.Pipiline.Module
{
    public class ZGpPipilineModuleStars :
        ZGpPipilineModule,
        ZIGpPipileneHandler<ZGpCmdSwipe>,
        ZIGpPipileneHandler<ZGpCmdGameInterrupt>
    {
        /// <summary>
        /// Set to false by the first damage event or by an interrupt, and reported in the
        /// game-finished event.
        /// </summary>
        private bool _isFlawless = true;
        /// <summary>
        /// Set to 3 on attach and 0 on detach, lowered by damage, and forced to -1 by an interrupt.
        /// </summary>
        private int _stars;
        private ZHeroSettings _heroSettings;
        private ZStarsSettings _starsSettings;

        private int _gold;
        /// <summary>
        /// Starts at the hero's maximum health and is reduced by every damage event this module
        /// sees. Attaching the module does not reset it.
        /// </summary>
        private int _currentHealth;
        private float _baseOrbProbability;
        private int _spentKeys;
        private ZGameplayModeSettings _gameplayModeSettings;
        
        public ZGpPipilineModuleStars(
            ZGameplayModeSettings gameplayModeSettings, ZHeroSettings heroSettings,
            float baseOrbProbability, int spentKeys)
        {
            _gameplayModeSettings = gameplayModeSettings;
            _starsSettings = gameplayModeSettings.dungeonSettings.starsSettings;
            _heroSettings = heroSettings;
            // The full-reward gold base, which GetGold scales by the per-star gold percentage.
            _gold = gameplayModeSettings.dungeonSettings.GetGold();
            _currentHealth = heroSettings.health.value;
            _baseOrbProbability = baseOrbProbability;
            _spentKeys = spentKeys;
        }

        public int stars
        {
            get { return _stars; }
        }

        public int gold
        {
            get { return GetGold(stars); }
        }

        public float orbProbability
        {
            get { return GetOrbProbability(stars); }
        }

        public int xp
        {
            get { return GetXp(stars); }
        }

        #region Overrides of ZGpPipilineModule

        /// <summary>
        /// Only the star count and the flawless flag are reset here. Health, gold and the other
        /// constructor values keep what the constructor set.
        /// </summary>
        protected override void DoAttach()
        {
            _isFlawless = true;
            _stars = 3;
        }

        protected override void DoDetach()
        {
            _stars = 0;
        }
        #endregion

        #region Implementation of ZIGpPipileneHandler<in ZGpCmdSwipe>
        
        [ZGpAttPipelinePriority(value = 1)]
        public void Handle(ZGpCmdSwipe command, Func<ZHandleContext> contextGetter)
        {
            // Only events already present in the handle context are seen, so this depends on
            // earlier handlers in the same swipe. Damage events are applied one by one, in list
            // order.
            IEnumerable<ZGpEventHeroDamageGot> heroDamageGot = contextGetter.Invoke().GetEvents()
                    .FindAll(x => x is ZGpEventHeroDamageGot).Cast<ZGpEventHeroDamageGot>();
            foreach (var message in heroDamageGot)
            {
                Handle(message, contextGetter);
            }

            IEnumerable<ZGpEventHeroDestroyed> heroDestroyed = contextGetter.Invoke().GetEvents()
                .FindAll(x => x is ZGpEventHeroDestroyed).Cast<ZGpEventHeroDestroyed>();
            // Every hero-destroyed event calls FinishGame, and so do the success checks below. One
            // swipe can therefore add more than one game-finished event.
            foreach (var message in heroDestroyed)
            {
                FinishGame(isSuccessful: false, contextGetter: contextGetter);
            }

            IEnumerable<ZGpEventObstacleDestroyed> obstacleDestroyed = contextGetter.Invoke().GetEvents()
                .FindAll(x => x is ZGpEventObstacleDestroyed).Cast<ZGpEventObstacleDestroyed>();
            
            foreach (ZGpEventObstacleDestroyed message in obstacleDestroyed)
            {
                // Only chest and map obstacles count here. Reaching an exit is detected below,
                // from the hero's move position.
                if (message.objectType == typeof(ZObstacleChestSettings).FullName ||
                    message.objectType == typeof(ZObstacleMapSettings).FullName)
                {
                    FinishGame(isSuccessful: true, contextGetter: contextGetter);
                }
            }
            
            var events = contextGetter.Invoke().GetEvents().FindAll(x => x is ZGpEventHeroMoved)
                .Cast<ZGpEventHeroMoved>();

            foreach (ZGpEventHeroMoved e in events)
            {
                ZHero hero = contextGetter.Invoke().GetHero();
                // The destination cell is looked up in the hero's current room at the time this
                // handler runs. A null list is treated as having no exit.
                List<ZRoomObject> objects = hero.currentRoom.GetRoomObjectsByPosition(e.to);

                if (objects != null && objects.FindIndex(x => x is ZObstacleExit) >= 0)
                {
                    FinishGame(isSuccessful: true, contextGetter: contextGetter);
                }
            }
        }
        #endregion

        #region Implementation of ZIGpPipileneHandler<in ZGpCmdGameInterrupt>
        [ZGpAttPipelinePriority(value = 1)]
        public void Handle(ZGpCmdGameInterrupt command, Func<ZHandleContext> contextGetter)
        {
            // An interrupt reports -1 stars and is never flawless, whatever damage was taken.
            _stars = -1;
            _isFlawless = false;
            FinishGame(isSuccessful: false, contextGetter: contextGetter);
        }
        #endregion

        public void FinishGame(bool isSuccessful, Func<ZHandleContext> contextGetter) 
        {
            // This index into roomsExplorationSettings is used only in Normal and Revenge modes.
            int randomOrb = ZRandomUtility.Range(0, 2);
            int orbValue = 0;
            // Two settings objects are in play. The mode type, dungeon orbs and defence_result
            // come from the constructor's settings. The Explore progress data and the event
            // payload come from the session's settings.
            ZGameplayModeSettings gameplayModeSettings =
                contextGetter.Invoke().GetSession().gameplayModeSettings;
            
            // In Retrive mode the orb value is the stolenOrb of the defence_result context entry.
            // It stays 0 if that entry is not a ZProfileDataDefenceDungeonResult. In any mode
            // other than Retrive, Normal or Revenge, it stays 0.
            if (_gameplayModeSettings.type == ZGameplayModeType.Retrive)
            {
                var context = _gameplayModeSettings.context["defence_result"];
                ZProfileDataDefenceDungeonResult result =
                    context as ZProfileDataDefenceDungeonResult;
                if (result != null)
                {
                    orbValue = result.stolenOrb;
                }
            }
            else if (_gameplayModeSettings.type == ZGameplayModeType.Normal ||
                _gameplayModeSettings.type == ZGameplayModeType.Revenge)
            {
                orbValue = _gameplayModeSettings.dungeonSettings.roomsExplorationSettings[randomOrb].orbs;
            }
            
            int currentXp = 0;
            int currentGold = 0;
            int starsPve = -1;
            // Explore only pays for improvement on the level's best earlier result. With 1 star
            // before and 3 now, gold is GetGold(3) - GetGold(1) and starsPve is 2. On a first
            // play, rewards are paid in full and starsPve equals stars. With no improvement, gold
            // and xp stay 0 and starsPve stays -1.
            if (_gameplayModeSettings.type == ZGameplayModeType.Explore)
            {
                var pveLevelProgress = (Dictionary<int, int>)gameplayModeSettings.context["pve_level_progress"];
                var dungeonLevel = (int)gameplayModeSettings.context["pve_level_played"];
                var previousStars = pveLevelProgress.ContainsKey(dungeonLevel)
                    ? pveLevelProgress[dungeonLevel]
                    : -1;

                if (stars > previousStars)
                {
                    if (previousStars < 0)
                    {
                        previousStars = 0;
                        currentGold = gold;
                        currentXp = xp;
                    }
                    else
                    {
                        currentGold = GetGold(stars) - GetGold(previousStars);
                        currentXp = GetXp(stars) - GetXp(previousStars);
                    }

                    starsPve = stars - previousStars;
                }
            }
            else
            {
                // Every mode except Explore pays the full amount for the current star count and
                // reports no PVE star gain.
                currentGold = gold;
                currentXp = xp;
                starsPve = -1;
            }

            ZGpEventGameFinished gameFinished = new ZGpEventGameFinished()
            {
                gameplayModeSettings = gameplayModeSettings,
                stars = stars,
                starsPve = starsPve,
                xp = currentXp,
                gold = currentGold,
                orbProbability = orbProbability,
                orbValue = orbValue,
                isSuccessful = isSuccessful,
                isFlawless = _isFlawless,
                spentKeys = _spentKeys
            };

            contextGetter.Invoke().AddEvents(gameFinished);
        }

        private void Handle(ZGpEventHeroDamageGot message, Func<ZHandleContext> contextGetter)
        {
            _isFlawless = false;
            _currentHealth -= message.damage;
            // Compares health as fractions of maximum health, before the hit (max) and after it
            // (min), to find the star levels crossed. For example, with maximum health 100,
            // healthPercentages {1: 0.33, 2: 0.66} and a 70 damage hit from full health, min is
            // 0.3 and max is 1.0, which gives [1, 2].
            List<int> stars = GetStars(
                min: (float) _currentHealth / _heroSettings.health.value,
                max: (float)(_currentHealth + message.damage) / _heroSettings.health.value);
            if (stars != null && stars.Count > 0)
            {
                OnStarsChanged(stars: stars, damage: message.damage, contextGetter: contextGetter);
            }
            else
            {
                // If no threshold was crossed, only a single health change is reported.
                ZGpEventHealthChanged healthEvent = new ZGpEventHealthChanged()
                {newValue = _currentHealth, oldValue = _currentHealth + message.damage};
                contextGetter.Invoke().AddEvents(healthEvent);
            }
        }

        private void OnStarsChanged(List<int> stars, int damage, Func<ZHandleContext> contextGetter)
        {
            if (stars != null && stars.Count > 0)
            {
                List<ZIEvent> events = new List<ZIEvent>();
                // Sorting descending makes the steps follow the health drop, from the highest star
                // count down to the lowest.
                stars = new List<int>(stars.OrderByDescending(x => x));
                int previousStars = _stars;
                int stars1 = _stars;
                int previousHealth = _currentHealth + damage;
                int currentHealth = _currentHealth;
                // For each star level crossed, health is reported as dropping to that level's
                // threshold, followed by stars, gold, xp and orb probability changes. In the [2,
                // 1] example, health goes 100→66 and stars go 3→2, then health goes 66→33 and
                // stars go 2→1.
                for (int i = 0; i < stars.Count; i++)
                {
                    stars1 = stars[i];
                    currentHealth = (int) (_starsSettings.healthPercentages[stars1] * _heroSettings.health.value);
                    ZGpEventHealthChanged healthEvent = new ZGpEventHealthChanged()
                    {newValue = currentHealth, oldValue = previousHealth};
                    events.Add(healthEvent);

                    ZGpEventStarsChanged starsEvent = new ZGpEventStarsChanged()
                    {oldValue = previousStars, newValue = stars1};
                    events.Add(starsEvent);

                    events.Add(GetGoldEvent(previousStars, stars1));
                    events.Add(GetXpEvent(previousStars, stars1));
                    events.Add(GetGetOrbProbabilityEvent(previousStars, stars1));

                    previousStars = stars1;
                    previousHealth = currentHealth;
                }

                // This covers the rest of the drop below the last threshold, such as 33→30 in the
                // example.
                if (currentHealth != _currentHealth)
                {
                    ZGpEventHealthChanged healthEvent = new ZGpEventHealthChanged()
                    {newValue = _currentHealth, oldValue = currentHealth};
                    events.Add(healthEvent);
                }

                // The module's star count becomes the lowest level crossed.
                _stars = stars1;
                contextGetter.Invoke().AddEvents(events.ToArray());
            }
        }

        private ZIEvent GetGoldEvent(int previousStars, int currentStars)
        {
            var goldEvent = new ZGpEventGoldChanged()
            {oldValue = GetGold(previousStars), newValue = GetGold(currentStars)};
            return goldEvent;
        }

        private ZIEvent GetXpEvent(int previousStars, int currentStars)
        {
            var xp = new ZGpEventXpChanged()
                {oldValue = GetXp(previousStars), newValue = GetXp(currentStars)};
            return xp;
        }

        private ZIEvent GetGetOrbProbabilityEvent(int previousStars, int currentStars)
        {
            var xp = new ZGpEventOrbProbabilityChanged()
            {
                oldValue = GetOrbProbability(previousStars),
                newValue = GetOrbProbability(currentStars)
            };
            return xp;
        }

        /// <summary>
        /// Lists the star counts from the after-hit count (included) up to the before-hit count
        /// (excluded). These are the star levels reached during the drop.
        /// </summary>
        private List<int> GetStars(float min, float max)
        {
            List<int> stars = new List<int>();
            var max1 = GetStars(healthPercent: max);
            var min1 = GetStars(healthPercent: min);
            for (int i = min1; i < max1; i++)
            {
                stars.Add(i);
            }

            return stars;
        }

        private int GetStars(float healthPercent)
        {
            // Keys are checked in ascending order, and the first key whose threshold is at least
            // the health fraction wins. With {1: 0.33, 2: 0.66}, 0.5 gives 2 stars, 0.66 exactly
            // gives 2, and anything above 0.66 falls through to 3.
            var keyValuePairs = _starsSettings.healthPercentages.OrderBy(x => x.Key);
            var stars = 3;
            foreach (KeyValuePair<int, float> item in keyValuePairs)
            {
                if (healthPercent <= item.Value)
                {
                    stars = item.Key;
                    break;
                }
            }

            return stars;
        }

        private int GetGold(int stars)
        {
            // The result is truncated toward zero. For example, 0.5 × 75 = 37.5 gives 37.
            return (int)(_starsSettings.goldPercentages[stars]*_gold);
        }

        private int GetXp(int stars)
        {
            int xp = 0;
            // XP is paid only in Normal, Revenge and Explore modes, and every other mode gets 0.
            if (_gameplayModeSettings.type == ZGameplayModeType.Normal ||
                _gameplayModeSettings.type == ZGameplayModeType.Revenge ||
                _gameplayModeSettings.type == ZGameplayModeType.Explore)
            {
                xp = _starsSettings.xp[stars];
            }
            else
            {
                xp = 0;
            }

            return xp;
        }

        private float GetOrbProbability(int stars)
        {
            float orbProbability = 0;

            // Explore always has orb probability 0. In other modes, the per-star factor scales the
            // base probability passed to the constructor.
            if (_gameplayModeSettings.type != ZGameplayModeType.Explore)
            {
                orbProbability = _starsSettings.orbProbability[stars] * _baseOrbProbability;
            }

            return orbProbability;
        }
    }
}
