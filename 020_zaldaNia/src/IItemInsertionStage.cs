/*
 * One-method stage that inserts items into a graph's layer list, receiving the layout data
 * provider and an item factory.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    public interface IItemInsertionStage{ void InsertItems (LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory); }
}
