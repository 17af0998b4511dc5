/*
 * Placer contract with three operations. ProcessSubtree receives a local root and a connector data
 * map. PlaceSubtree takes node and subtree shape providers, the graph, the local root and the
 * parent connector direction, and returns a route result. CreatePlacer builds an
 * IPlacerInitializer from a layouter, graph and current root.
 */
using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Tree {
    public interface ISubtreePlacer{void ProcessSubtree(Node localRoot,IDataMap connectorMap);TreeLayouter.TreeRouteResult PlaceSubtree(IDataProvider nodeShapeProvider,IDataProvider subtreeShapeProvider,LayoutGraph graph,Node localRoot,ConnectorDirection parentConnectorDirection);IPlacerInitializer CreatePlacer(TreeLayouter layouter,LayoutGraph graph,Node currentRoot);}
}
