/*
 * Declares the Wlgk enum, the jAYF contract that applies a layout to a LqyC graph, and the fADO,
 * XAQZ and SAFK contracts. XAQZ.bjxW takes the graph, TVhJ layers, a pVhg and an Iqqv, all marked
 * NotNull.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;
    using System.Collections.Generic;

    /// <summary>
    /// Both is 2, while Horizontal | Vertical is 0 | 1 = 1, which is Vertical.
    /// </summary>
    public enum Wlgk : sbyte
    {
        Horizontal = 0,
        Vertical = 1,
        Both = 2
    }

    public interface jAYF
    {
        void ApplyLayout([NotNull] LqyC graph);
    }

    public interface fADO
    {
        void kjdG(JleK p0, wlMu p1, QlMh p2, System.Collections.Generic.IList<object> p3, DlNB p4);
    }

    public interface XAQZ
    {
        void bjxW([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp, [NotNull] Iqqv itemFactory);
    }

    public enum mlcj : sbyte
    {
        Local = 0
    }

    public interface SAFK
    {
        void Tji1([NotNull] CAMh nodePlacerDataProvider, [NotNull] CAMh portAssignmentDataProvider, [NotNull] CAMh childComparatorProvider);
        void ojim();
    }
}
