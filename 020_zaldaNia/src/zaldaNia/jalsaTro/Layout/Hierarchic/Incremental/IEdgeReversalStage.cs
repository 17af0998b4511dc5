/*
 * Edge reversal contract with begin, per-edge Reverse and end hooks, each receiving the graph and
 * the layout data provider.
 */
using System;using zaldaNia.jalsaTro.Algorithms;






namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public interface IEdgeReversalStage{ void BeginReversal (LayoutGraph graph, ILayoutDataProvider ldp); void Reverse (LayoutGraph graph, ILayoutDataProvider ldp, zaldaNia.jalsaTro.Algorithms.Edge edge); void EndReversal (LayoutGraph graph, ILayoutDataProvider ldp); }
}
