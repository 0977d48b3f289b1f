/*
 * Cycles a step counter from 0 to stepsNumber-1 once per Turn. The owner is active only on the
 * step equal to activeStep. Example: stepsNumber 3 with activeStep 2 gives inactive, inactive,
 * active, then back to step 0.
 */
using FenriNo.Gameplay.Logic.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    public class ZPreparationModule : ZRoomObjectModuleBase<ZRoomObject>
    {
        public int currentStep
        {
            get
            {
                return _currentStep;
            }
        }


        private int _totalSteps;
        private int _currentStep;
        private int _activeStep;
        /// <summary>
        /// stepsNumber must be positive, since Turn and NextTurnIsActive take a modulo by it. An
        /// activeStep outside 0..stepsNumber-1 is never reached, so the owner never becomes active.
        /// </summary>
        public ZPreparationModule(int stepsNumber, int activeStep)
        {
            _totalSteps = stepsNumber;
            _currentStep = 0;
            _activeStep = activeStep;
        }
        /// <summary>
        /// Activity is set from step 0 at attach, so an owner with activeStep 0 starts active.
        /// </summary>
        protected override void DoAttach(ZRoomObject roomObject)
        {
            roomObject.isActive = IsActive(_currentStep);
        }

        public void Turn()
        {
            _currentStep++;
            _currentStep %= _totalSteps;
            roomObject.isActive= IsActive(_currentStep);
        }

        /// <summary>
        /// Looks one step ahead with the same wrap-around and does not change the counter.
        /// </summary>
        public bool NextTurnIsActive()
        {
            return IsActive((_currentStep + 1) % _totalSteps);
        }

        private bool IsActive(int step)
        {
            return step == _activeStep ? true : false;
        }
    }
}
