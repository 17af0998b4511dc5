/*
 * Reads opaque state from a subject, applies it back and compares two states. The factory delegate
 * may return no accessor for an item.
 */
namespace zxGs
{
    [CanBeNull]
    public delegate IStateAccessor StateAccessorFactory<in T>([Fxfb] T item);

    public interface IStateAccessor
    {
        [Fxfb]
        object GetState([Fxfb] object subject);
        void ApplyState([Fxfb] object subject, [Fxfb] object state);
        bool StatesEqual([Fxfb] object state1, [Fxfb] object state2);
    }
}
