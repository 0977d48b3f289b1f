/*
 * Initiative numbers for each kind of participant in the post-turn phase; they match
 * ZTurnInitiativeValue except for the hero's 200 instead of 1000.
 */
namespace FenriNo.Gameplay.Logic.Core
{
    public static class ZPostTurnInitiativeValue
    {
        public static int dungeonInitiative = 100;
        public static int roomInitiative = 150;
        public static int obstaclesInitiative = 300;
        public static int monstersInitiative = 500;
        public static int heroInitiative = 200;
    }
}
