using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Bot.League.Common.Settings
{
    /// <summary>
    /// One bot configuration for a single league, filled from one entry of the "leagues_bot"
    /// section's items.
    /// </summary>
    [Serializable]
    public class ZLeagueBotSettings
    {
        public enum BehaviourType
        {
            /// <summary>
            /// Unknown is zero, so it is also what a default-constructed instance holds.
            /// </summary>
            Unknown = 0, //parse error
            Normal,
            Agressive
        }

        /// <summary>
        /// Holds the integer value of a ZLeagueSettings.Type member, not a name.
        /// </summary>
        public int leagueId;

        public BehaviourType behaviourType;

        public ZRange<int> actionTimeRange;
        
        //ratings increase rate
        public float chanceRateIncrease;
    
        //ratings decrease rate
        public float chanceRateDecrease;
    
        //ratings stable rate
        public float chanceRateStable;

        //increment rating range
        public ZRange<int> rangeRatingIncrement;

        //decrement rating range
        public ZRange<int> rangeRatingDecrement;
    }
}
