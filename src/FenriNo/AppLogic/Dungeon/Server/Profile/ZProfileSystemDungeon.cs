/*
 * Runs dungeon profile commands on the server. It handles grade changes for the generators, room
 * objects, base orb probability, orb booster and hero health, collects from the gold and orbs
 * generators, and builds a test gameplay mode. DoSetup registers every handler with the command
 * dispatcher and DoCleanup removes them. DoBegin caches the grade tables and seeds the first orb
 * roll, so it must run before the probability, booster or mining commands, which read those
 * tables. Each handler changes the shared profile data behind _dataProvider and then publishes an
 * event or a follow-up earn command. Generator grade changes are only staged, and they take effect
 * on that generator's next collection.
 */
using System;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Settings.Gameplay;
using FenriNo.Gameplay.Logic.Manager;
using JalriNor.Global;
using JalriNor.Model;
using JalriNor.Skeleton;
using Math = System.Math;

namespace FenriNo.AppLogic.Dungeon.Server.Profile {
	/// <summary>
	/// Each ZICommandHandler interface listed here has a matching RegisterHandler and
	/// UnRegisterHandler call in one of the three register groups, so add a new command to both
	/// places.
	/// </summary>
	public class ZProfileSystemDungeon : FenriNo.AppLogic.Profile.Common.ZProfileSystemT<FenriNo.AppLogic.Profile.Common.ZProfileData>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeGoldGeneratorSet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeOrbsGeneratorSet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeRoomObjectSet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeBaseOrbProbabilitySet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeOrbBoosterSet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdGradeHeroHealthSet>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDevastateGoldGenerator>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDevastateOrbsGenerator>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdUpdateOrbsGenerator>,
		FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdTestDungeon>
	{
	    /// <summary>
	    /// Registration is skipped entirely when _commandDispatcher is null, so in that case none
	    /// of the Handle methods are wired up.
	    /// </summary>
	    protected override void DoSetup() {
		    RegisterGradeHandlers();
		    RegisterMiningHandlers();
		    RegisterRoomHandlers();
	    }
	    /// <summary>
	    /// Removes exactly the set that DoSetup added, group by group, so the instance stops being
	    /// a handler for these commands.
	    /// </summary>
	    protected override void DoCleanup() {
		    UnRegisterGradeHandlers();
		    UnRegisterMiningHandlers();
		    UnRegisterRoomHandlers();
	    }
		protected override void DoBegin() {
			// The four tables are cached once here; the grade and mining handlers index into their
			// grades arrays and would fail on a null table if called before DoBegin.
			_orbsGeneratorTableSettings = ZSettingsManager.instance.GetSettings<ZOrbsGeneratorTableSettings>();
			_goldGeneratorTableSettings = ZSettingsManager.instance.GetSettings<ZGoldGeneratorTableSettings>();
			_baseOrbProbabilitySettings = ZSettingsManager.instance.GetSettings<ZBaseOrbProbabilitySettings>();
			_orbBoosterSettings = ZSettingsManager.instance.GetSettings<ZOrbBoosterSettings>();

			// Runs after the tables are loaded but reads only profile data, so a new profile gets
			// an orb amount to show before its first collection.
			TryInitOrbToDevastate();
		}




	    /// <summary>
	    /// A stored 0 is treated as "not rolled yet", so if valuesRange allows 0 and 0 is drawn,
	    /// the value is drawn again at the next begin.
	    /// </summary>
	    private void TryInitOrbToDevastate() {
	        if (_dataProvider.data.dungeon.orbsGenerator.valueToDevastate == 0) {
				_dataProvider.data.dungeon.orbsGenerator.valueToDevastate = ZRandomUtility.Range(_dataProvider.data.dungeon.orbsGenerator.valuesRange.min, _dataProvider.data.dungeon.orbsGenerator.valuesRange.max);
			}
	    }

	    /// <summary>
	    /// Unlike the orb probability and booster handlers, this does not change the active grade:
	    /// the new grade waits in gradeToApply until the next gold collection. So oldValue in the
	    /// event is the active grade, not any earlier staged one.
	    /// </summary>
	    public void Handle(ZProfileCmdGradeGoldGeneratorSet message) {
		    int oldValue = _dataProvider.data.dungeon.goldGenerator.grade;
		    int newValue = message.grade;
		    _dataProvider.data.dungeon.goldGenerator.gradeToApply = message.grade;

		    PublishEvents(new ZProfileEventGradeGoldGeneratorSet() {
			    newValue = newValue,
			    oldValue = oldValue,
		    });
	    }

	    public void Handle(ZProfileCmdGradeOrbsGeneratorSet message) {
		    int oldValue = _dataProvider.data.dungeon.orbsGenerator.grade;
		    int newValue = message.grade;
		    // A later command before the next collection overwrites this, so only the last staged
		    // grade is applied.
		    _dataProvider.data.dungeon.orbsGenerator.gradeToApply = message.grade;

		    PublishEvents(new ZProfileEventGradeOrbsGeneratorSet() {
			    newValue = newValue,
			    oldValue = oldValue,
		    });
	    }

	    /// <summary>
	    /// Only updates object types that already have an entry; an unknown type is ignored and no
	    /// event is published.
	    /// </summary>
	    public void Handle(ZProfileCmdGradeRoomObjectSet message) {
		    bool dictionaryHasEntityAlreadyInserted = _dataProvider.data.dungeon.objectsGrades.ContainsKey(message.objectType);

		    if (dictionaryHasEntityAlreadyInserted) {
			    int oldValue = _dataProvider.data.dungeon.objectsGrades[message.objectType];
			    int newValue = message.grade;
			    _dataProvider.data.dungeon.objectsGrades[message.objectType] = message.grade;

			    PublishEvents(new ZProfileEventGradeRoomObjectSet() {
				    newValue = newValue,
				    oldValue = oldValue,
				    type = message.objectType,
			    });
		    }
	    }

	    /// <summary>
	    /// Takes effect at once: the grade is used directly as an index into the settings grades
	    /// array, so it must be a valid index there.
	    /// </summary>
	    public void Handle(ZProfileCmdGradeBaseOrbProbabilitySet message) {
		    int oldValue = _dataProvider.data.dungeon.baseOrbProbability.grade;
		    int newValue = message.grade;
		    _dataProvider.data.dungeon.baseOrbProbability.grade = message.grade;
		    _dataProvider.data.dungeon.baseOrbProbability.probability =
			    _baseOrbProbabilitySettings.grades[message.grade];

		    PublishEvents(new ZProfileEventGradeBaseOrbProbabilitySet() {
			    newValue = newValue,
			    oldValue = oldValue,
		    });
	    }

	    public void Handle(ZProfileCmdGradeOrbBoosterSet message) {
		    int oldValue = _dataProvider.data.dungeon.orbBooster.grade;
		    int newValue = message.grade;
		    // Same pattern as the base probability: the grade both is stored and selects the
		    // booster value from the cached table.
		    _dataProvider.data.dungeon.orbBooster.grade = message.grade;
		    _dataProvider.data.dungeon.orbBooster.value = _orbBoosterSettings.grades[message.grade];

		    PublishEvents(new ZProfileEventGradeOrbBoosterSet() {
			    newValue = newValue,
			    oldValue = oldValue,
		    });
	    }

	    /// <summary>
	    /// Only the grade number is stored here; no table lookup happens.
	    /// </summary>
	    public void Handle(ZProfileCmdGradeHeroHealthSet message) {
		    int oldValue = _dataProvider.data.hero.grade;
		    int newValue = message.grade;
		    _dataProvider.data.hero.grade = message.grade;

		    PublishEvents(new ZProfileEventGradeHeroHealthSet() {
			    newValue = newValue,
			    oldValue = oldValue,
		    });
	    }

	    private void RegisterGradeHandlers() {
		    if (_commandDispatcher != null) {
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeGoldGeneratorSet>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeOrbsGeneratorSet>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeRoomObjectSet>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeBaseOrbProbabilitySet>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeOrbBoosterSet>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdGradeHeroHealthSet>(this);
		    }
	    }
	    private void UnRegisterGradeHandlers() {
		    if (_commandDispatcher != null) {
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeGoldGeneratorSet>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeOrbsGeneratorSet>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeRoomObjectSet>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeBaseOrbProbabilitySet>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeOrbBoosterSet>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdGradeHeroHealthSet>(this);
		    }
	    }


        /// <summary>
        /// Pays out the share of value matching the elapsed part of one duration. Example: value
        /// 100, duration 10 minutes, collected 4 minutes after the last one gives 0.4, so 40 gold.
        /// After 25 minutes the share caps at 1, giving 100.
        /// </summary>
        public void Handle(ZProfileCmdDevastateGoldGenerator message) {
		    var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
            TimeSpan timeSinceDevastation = now - _dataProvider.data.dungeon.goldGenerator.lastTimeGeneratorDevastated;

			// Both ticks are converted to float before dividing, so the result is a fraction and
			// not integer division truncated to 0.
			float timeSinceDevastationPercent = (float)(timeSinceDevastation.Ticks / (float)_dataProvider.data.dungeon.goldGenerator.duration.Ticks);
			timeSinceDevastationPercent = Math.Min(timeSinceDevastationPercent, 1);
			// The lower clamp covers a clock that reads earlier than the stored collection time,
			// which would otherwise give a negative payout.
			timeSinceDevastationPercent = Math.Max(timeSinceDevastationPercent, 0);

			// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
			int minedValue = (int)Math.Round((_dataProvider.data.dungeon.goldGenerator.value * timeSinceDevastationPercent));

            // The timestamp is reset on every call, even when minedValue is 0, so the next payout
            // measures from this moment.
            _dataProvider.data.dungeon.goldGenerator.lastTimeGeneratorDevastated = now;

            PublishCommands(new ZProfileCmdTryEarnGold() {
                value = minedValue,
				source = "gold_generator"
            });

            // The staged grade is applied only after the payout, so this collection still uses the
            // old value and duration. Any value of 0 or less means nothing is staged, and -1
            // clears it.
            if (_dataProvider.data.dungeon.goldGenerator.gradeToApply > 0) {
                var gradeSettings =
                        _goldGeneratorTableSettings.grades[_dataProvider.data.dungeon.goldGenerator.gradeToApply];
                _dataProvider.data.dungeon.goldGenerator.duration = gradeSettings.duration;
                _dataProvider.data.dungeon.goldGenerator.value = gradeSettings.value;
                _dataProvider.data.dungeon.goldGenerator.grade = _dataProvider.data.dungeon.goldGenerator.gradeToApply;
                _dataProvider.data.dungeon.goldGenerator.gradeToApply = -1;
            }

            // The grade, duration and value reported here are the ones for the next cycle, after
            // any staged grade has been applied.
            PublishEvents(new ZProfileEventGoldGeneratorDevasted() {
                minedValue = minedValue,
                time = now,

                grade = _dataProvider.data.dungeon.goldGenerator.grade,
                miningDuration = _dataProvider.data.dungeon.goldGenerator.duration,
                miningValue = _dataProvider.data.dungeon.goldGenerator.value,
            });
        }

        public void Handle(ZProfileCmdDevastateOrbsGenerator message)
        {
	        // Readiness is refreshed first, so a generator whose duration ran out since the last
	        // update can be collected in this same call.
	        Handle(new ZProfileCmdUpdateOrbsGenerator());

	        var now = ZNewGlob<ZTimeManager>.instance.nowUtc;

            // When the generator is not ready, nothing in the profile changes here, and only the
            // failure event is published.
            if (_dataProvider.data.dungeon.orbsGenerator.readyToDevastate) {
                _dataProvider.data.dungeon.orbsGenerator.lastTimeGeneratorDevastated = now;
                _dataProvider.data.dungeon.orbsGenerator.readyToDevastate = false;


                // The amount is taken before the grade is applied and the value re-rolled, so the
                // player gets the value that was already shown.
                int minedValue = _dataProvider.data.dungeon.orbsGenerator.valueToDevastate;

                if (_dataProvider.data.dungeon.orbsGenerator.gradeToApply > 0) {
                    var gradeSettings =
                        _orbsGeneratorTableSettings.grades[_dataProvider.data.dungeon.orbsGenerator.gradeToApply];
                    _dataProvider.data.dungeon.orbsGenerator.duration = gradeSettings.duration;
                    _dataProvider.data.dungeon.orbsGenerator.valuesRange = gradeSettings.valuesRange.Clone();
                    _dataProvider.data.dungeon.orbsGenerator.grade = _dataProvider.data.dungeon.orbsGenerator.gradeToApply;
                    _dataProvider.data.dungeon.orbsGenerator.gradeToApply = -1;
                }

                PublishCommands(new ZProfileCmdTryEarnOrb() {
                    value = minedValue,
                });

                // The next amount is drawn from the range that is now active, which is the new
                // grade's range if one was just applied.
                _dataProvider.data.dungeon.orbsGenerator.valueToDevastate = ZRandomUtility.Range(_dataProvider.data.dungeon.orbsGenerator.valuesRange.min, _dataProvider.data.dungeon.orbsGenerator.valuesRange.max);

                PublishEvents(new ZProfileEventOrbsGeneratorDevasted() {
                    devastatedValue = minedValue,
                    time = now,

                    grade = _dataProvider.data.dungeon.orbsGenerator.grade,
                    valueToDevastate = _dataProvider.data.dungeon.orbsGenerator.valueToDevastate,
                    duration = _dataProvider.data.dungeon.orbsGenerator.duration,
                });
            } else {
                PublishEvents(new ZProfileEventOrbsGeneratorDevastateFailed() {
                    reason = "Orb is not ready yet",
                    time = now,

                    grade = _dataProvider.data.dungeon.orbsGenerator.grade,
                    valueToDevastate = _dataProvider.data.dungeon.orbsGenerator.valueToDevastate,
                    duration = _dataProvider.data.dungeon.orbsGenerator.duration,
                });
            }
        }

        /// <summary>
        /// Sets readiness once a full duration has passed since the last collection. Example: with
        /// a duration of one hour, it stays false at 50 minutes and becomes true at 60 minutes or
        /// later. After that, calls do nothing, so the ready event fires only once per cycle.
        /// </summary>
        public void Handle(ZProfileCmdUpdateOrbsGenerator message) {
            if (!_dataProvider.data.dungeon.orbsGenerator.readyToDevastate) {
	            var now = ZNewGlob<ZTimeManager>.instance.nowUtc;

                TimeSpan timeSinceDevastation = now - _dataProvider.data.dungeon.orbsGenerator.lastTimeGeneratorDevastated;

		        if (_dataProvider.data.dungeon.orbsGenerator.duration <= timeSinceDevastation) {
			        _dataProvider.data.dungeon.orbsGenerator.readyToDevastate = true;

			        PublishEvents(new ZProfileEventOrbsGeneratorReadyToDevastate() {
				        value = _dataProvider.data.dungeon.orbsGenerator.valueToDevastate,
			        });
		        }
	        }
        }

	    private void RegisterMiningHandlers() {
		    if (_commandDispatcher != null) {
			    _commandDispatcher.RegisterHandler<ZProfileCmdDevastateGoldGenerator>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdDevastateOrbsGenerator>(this);
			    _commandDispatcher.RegisterHandler<ZProfileCmdUpdateOrbsGenerator>(this);
		    }
	    }
	    private void UnRegisterMiningHandlers() {
		    if (_commandDispatcher != null) {
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdDevastateGoldGenerator>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdDevastateOrbsGenerator>(this);
			    _commandDispatcher.UnRegisterHandler<ZProfileCmdUpdateOrbsGenerator>(this);
		    }
	    }


        /// <summary>
        /// Builds the gameplay mode from the profile id, name, level, ritual and room object
        /// grades. It reads defence inventory entries 0 and 1, so the inventory must hold at least
        /// two items.
        /// </summary>
        public void Handle(ZProfileCmdTestDungeon message)
        {
            ZGameplayModeFactory factory = ZGameplayModeFactory.instance;
            ZGameplayModeSettings mode = factory.Create(_dataProvider.data.id, _dataProvider.data.user.name, _dataProvider.data.progress.level, _dataProvider.data.ritual,
                                                        _dataProvider.data.dungeon.objectsGrades, new ZDefenceMapUnsealedSettings[] { _dataProvider.data.defence.inventory[0].map, _dataProvider.data.defence.inventory[1].map });


            PublishEvents(new ZProfileEventDungeonConstructed() {
                gameplayModeSettings = mode
            });
        }

        /// <summary>
        /// Kept separate from the grade and mining groups and follows the same null check on the
        /// dispatcher.
        /// </summary>
        private void RegisterRoomHandlers() {
            if (_commandDispatcher != null) {
                _commandDispatcher.RegisterHandler<ZProfileCmdTestDungeon>(this);
            }
        }
        private void UnRegisterRoomHandlers() {
            if (_commandDispatcher != null) {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTestDungeon>(this);
            }
        }

		/// <summary>
		/// Grade tables filled in DoBegin; the generator tables are used when a staged grade is
		/// applied, and the other two on every matching grade command.
		/// </summary>
		ZOrbsGeneratorTableSettings _orbsGeneratorTableSettings;
		ZGoldGeneratorTableSettings _goldGeneratorTableSettings;
		ZBaseOrbProbabilitySettings _baseOrbProbabilitySettings;
		ZOrbBoosterSettings _orbBoosterSettings;
    }
}
