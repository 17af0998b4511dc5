/*
 * Values 0, 2 and 4 leave 1 and 3 unnamed; RouteAllEdges, being 0, is the default.
 */
using System;namespace zaldaNia.jalsaTro.Layout.Router {
    public enum RoutedEdgeScope:sbyte{RouteAllEdges,RouteSelectedEdges=0x2,RouteEdgesAtSelectedNodes=0x4}
}
