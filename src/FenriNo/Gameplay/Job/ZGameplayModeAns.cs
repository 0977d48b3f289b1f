using FenriNo.Settings.Gameplay;
using JalriNor;

namespace FenriNo.Gameplay.Job
{
    /// <summary>
    /// Answer of a job that finds the gameplay mode (dungeon, opponent, mode type) of the next run.
    /// Without settings the job found none and the answer is unsuccessful.
    /// </summary>
    public class ZGameplayModeAns : ZAnsSimple
    {
        public ZGameplayModeSettings gameplayModeSettings { get; private set; }

        public ZGameplayModeAns(ZGameplayModeSettings gameplayModeSettings)
            : base(gameplayModeSettings != null)
        {
            this.gameplayModeSettings = gameplayModeSettings;
        }

        public override bool isSuccessful
        {
            get { return gameplayModeSettings != null; }
        }
    }
}
