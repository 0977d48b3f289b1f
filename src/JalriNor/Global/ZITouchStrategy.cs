/*
 * Per-call touch handling contract: Update receives a ZITouchStrategyTarget and a float dTime.
 */
namespace JalriNor.Global {
    public interface ZITouchStrategy {
        void Update(ZITouchStrategyTarget target, float dTime);
    }
}
