/*
 * UqAo acts on a graph with its TVhJ layers and pVhg. NlHg returns an fhpl from an eAYX and four
 * doubles, and that result may be null.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface UqAo
    {
        void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp);
    }

    public interface NlHg
    {
        [CanBeNull]
        fhpl sjeu([NotNull] eAYX nodeLayout, double p1, double p2, double p3, double p4);
    }
}
