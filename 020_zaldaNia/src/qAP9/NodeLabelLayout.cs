/*
 * mlJP takes a RlJN in first place in every method and returns either a rAp6 node or an edge. hlJ2
 * maps a node, an edge, a gAYd node label layout and a PAYe edge label layout each to its own
 * type. Its inputs and results are all marked CanBeNull.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface mlJP
    {
        rAp6 iYYu(RlJN p0, qqOh p1, object p2);
        rAp6 iYY3(RlJN p0, object p1);
        rAp6 qjrx(RlJN p0, object p1);
        zaldaNia.Algorithms.Edge LYYY(RlJN p0, rAp6 p1, rAp6 p2, object p3, bool p4);
        zaldaNia.Algorithms.Edge wYYO(RlJN p0, rAp6 p1, rAp6 p2, object p3);
        zaldaNia.Algorithms.Edge XYY1(RlJN p0, rAp6 p1, rAp6 p2, object p3, object p4);
    }

    public interface hlJ2
    {
        /// <summary>
        /// Because the result is marked CanBeNull, a caller has to allow for null even when it
        /// passes a node that is not null.
        /// </summary>
        [CanBeNull]
        alJi vYYU([CanBeNull] rAp6 node);
        [CanBeNull]
        wlJE wYhr([CanBeNull] zaldaNia.Algorithms.Edge edge);
        [CanBeNull]
        alJM YYYF([CanBeNull] gAYd nodeLabelLayout);
        [CanBeNull]
        HlJe MYYT([CanBeNull] PAYe edgeLabelLayout);
    }
}
