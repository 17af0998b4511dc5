/*
 * Cost hook with Initialize and Dispose around GetSwapCost, which returns a double for a left and
 * a right node within one layer. This Dispose takes parameters, so it is not IDisposable.Dispose,
 * and a using statement never calls it.
 */
using System;using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ISwapCostCalculator{ void Initialize (LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp); double GetSwapCost (LayoutGraph graph, ILayer layer, ILayoutDataProvider ldp, zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right); void Dispose (LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp); }
}
