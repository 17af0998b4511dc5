/*
 * OVrF maps a Graph to a gqJh, and both are marked NotNull.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface OVrF
    {
        [NotNull]
        gqJh BjW4([NotNull] zaldaNia.Algorithms.Graph graph);
    }
}
