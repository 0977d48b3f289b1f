/*
 * Declares the rate-prompt contract: actions to rate, skip or postpone, a TryShowRateAlert attempt
 * that returns a bool, and read-only status flags for each outcome.
 */
namespace JalriNor.Global {
    public interface ZIRateUsCore {
        void Rate();
        void Skip();
        void Postpone();
        bool TryShowRateAlert();

        bool isRated { get; }
        bool isRatePostponed { get; }
        bool isRateSkiped { get; }
    }
}
