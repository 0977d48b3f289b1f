/*
 * Generic variant where Attach takes a THolder but Detach takes none; isAttached reports the
 * state.
 */
namespace JalriNor.Skeleton {
    public interface ZIAttachable<THolder> {
        bool isAttached { get; }

        void Attach(THolder holder);
        void Detach();
    }
}
