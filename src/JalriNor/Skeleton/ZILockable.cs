/*
 * Lock and Unlock contract, with a read-only isLocked flag reporting the current state.
 */
namespace JalriNor.Skeleton {
    public interface ZILockable {
        bool isLocked { get; }

        void Lock();
        void Unlock();
    }
}
