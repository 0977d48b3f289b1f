/*
 * Initiative numbers for each kind of participant in a turn; only the hero's 1000 differs from the
 * 200 in ZPostTurnInitiativeValue.
 */
namespace FenriNo.Gameplay.Logic.Core
{
    public static class ZTurnInitiativeValue
    {
        public static int dungeonInitiative = 100;
        public static int roomInitiative = 150;
        public static int obstaclesInitiative = 300;
        public static int monstersInitiative = 500;
        public static int heroInitiative = 1000;
    }
}
