/*
 * Serializable session-wide events that implement ZIEvent. Game start carries the hero start
 * position, and game finish carries the mode settings together with the run's outcome and rewards.
 * The gold, health, stars, xp and orb probability change events each pair an old value with a new
 * one, so a handler can work out the delta without keeping any state.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events
{
    [Serializable]
    public class ZGpEventGameFinished : ZIEvent
    {
        public ZGameplayModeSettings gameplayModeSettings;
        public bool isSuccessful;
        public bool isFlawless;
        public int stars;
        public int starsPve;
        public int gold;
        public int xp;
        public float orbProbability;
        public int orbValue;
        public int spentKeys;
    }

    [Serializable]
    public class ZGpEventGameStarted : ZIEvent
    {
        public ZVector3 startHeroPosition;
    }

    [Serializable]
    public class ZGpEventGoldChanged : ZIEvent
    {
        public int oldValue;
        public int newValue;
    }

    [Serializable]
    public class ZGpEventHealthChanged : ZIEvent
    {
        public int oldValue;
        public int newValue;
    }

    [Serializable]
    public class ZGpEventOrbProbabilityChanged : ZIEvent
    {
        public float oldValue;
        public float newValue;
    }

    [Serializable]
    public class ZGpEventStarsChanged : ZIEvent
    {
        public int oldValue;
        public int newValue;
    }

    [Serializable]
    public class ZGpEventXpChanged : ZIEvent
    {
        public int oldValue;
        public int newValue;
    }
}
