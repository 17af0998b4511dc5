/*
 * Lookup from graph elements to layout data: a node maps to an ILayerItem and an edge maps to an
 * IItemInfo.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ILayoutDataProvider{ ILayerItem GetNodeItem (zaldaNia.jalsaTro.Algorithms.Node node); IItemInfo GetEdgeItem (zaldaNia.jalsaTro.Algorithms.Edge edge); }
}
