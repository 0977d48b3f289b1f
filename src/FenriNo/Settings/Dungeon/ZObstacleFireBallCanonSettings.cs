/*
 * Fire ball cannon obstacle settings holding two integers: ballAttack, with a default of -1, and
 * turnCountToGenerateFireBall, with a default of 5.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZObstacleFireBallCanonSettings : ZObstacleBaseSettings
    {
        public int ballAttack = -1;
        public int turnCountToGenerateFireBall = 5;

        /// <summary>
        /// Both fields are copied explicitly; any new field must be added here too, or clones will
        /// fall back to its default.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZObstacleFireBallCanonSettings
            {
                ballAttack = ballAttack,
                turnCountToGenerateFireBall = turnCountToGenerateFireBall
            };
            return clone;
        }
    }
}
