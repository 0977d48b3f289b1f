/*
 * Attach and Detach contract without a holder argument, with a read-only isAttached flag.
 */
namespace JalriNor.Skeleton {
    public interface ZIAttachable {
        bool isAttached { get; }

        void Attach();
        void Detach();
    }
}
