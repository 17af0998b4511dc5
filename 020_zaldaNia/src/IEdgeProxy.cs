/*
 * Read-only view of an edge proxy exposing its object identifier, its ProxyKind and the edge it
 * represents.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Multipage {
    public interface IEdgeProxy{ Object Id { get; } ProxyKind Type { get; } Edge RepresentedEdge { get; } }
}
