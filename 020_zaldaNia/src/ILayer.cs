/*
 * Contract for a single layer. Nodes are added, removed and listed through a NodeList. Same-layer
 * edges are added one at a time or assigned as a whole ItemList. A parameterless Remove exists
 * beside Remove(node). Entry type, index and row describe the layer, and only Row is settable.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ILayer{ void Add (zaldaNia.jalsaTro.Algorithms.Node node); void AddEdge (zaldaNia.jalsaTro.Algorithms.Edge edge); zaldaNia.jalsaTro.Algorithms.ItemList SameLayerEdges { get; } void Remove (zaldaNia.jalsaTro.Algorithms.Node node); void Remove (); zaldaNia.jalsaTro.Algorithms.NodeList List { get; } void AssignSameLayerEdges(zaldaNia.jalsaTro.Algorithms.ItemList list); LayerEntryType Type{get;}int Index{get;}LayerRow Row{get;set;}}
}
