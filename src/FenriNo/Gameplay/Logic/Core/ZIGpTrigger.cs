/*
 * Declares a trigger contract: a read-only isTriggered flag plus a Reset method.
 */
namespace FenriNo.Gameplay.Logic.Core
{
    public interface ZIGpTrigger
    {
        bool isTriggered { get; }

        void Reset();
    }
}
