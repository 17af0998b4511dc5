/*
 * Context lookup that can be linked to a following lookup through SetNext.
 */
namespace zaldaNia.Support
{
    using zaldaNia.Support.Annotations;

    public interface IChainedLookup : IContextLookup
    {
        void SetNext([NotNull] IContextLookup next);
    }
}
