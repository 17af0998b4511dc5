/*
 * Reads and writes a subject's state and tells whether two states are the same.
 */
namespace zaldaNia.Support
{
    public interface IStateAdapter
    {
        object GetState(object subject);

        void SetState(object subject, object state);

        bool IsSameState(object state1, object state2);
    }
}
