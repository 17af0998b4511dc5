/*
 * Holds six lazily created maps and one options object that describe edges, nodes, edge labels and
 * graph-wide bounds, and copies each onto the layout graph under its own key when ApplyLayout
 * runs. Each property getter creates an empty container on first read, so callers can fill a map
 * without assigning one first, while a setter can put a shared instance in its place.
 */
using System;
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using Edge = zaldaNia.Algorithms.Edge;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
  /// <summary>
  /// Passes edge, node and label settings on to the layout graph.
  /// </summary>
  public class EdgeStyleStage : LayoutBindingBase
  {
    private DataMap<IEdge, EdgeLayoutState> edgeStates;
    private DataMap<INode, NodeLayoutState> nodeStates;
    /// <summary>
    /// Comparisons are stored per node and compare original IEdge instances, which is why
    /// ApplyLayout translates layout edges back before any of them is called.
    /// </summary>
    private DataMap<INode, Comparison<IEdge>> nodeOrder;
    private DataMap<IEdge, object> edgeValues;
    private DataMap<IEdge, object> edgeLabels;
    private GraphBoundsData layoutOptions;
    private DataMap<ILabel, EdgeLabelPlacement> portStates;

    [NotNull]
    public DataMap<IEdge, EdgeLayoutState> EdgeStateMap
    {
      get { return edgeStates ?? (edgeStates = new DataMap<IEdge, EdgeLayoutState>()); }
      set { edgeStates = value; }
    }

    [NotNull]
    public DataMap<INode, NodeLayoutState> NodeStateMap
    {
      get { return nodeStates ?? (nodeStates = new DataMap<INode, NodeLayoutState>()); }
      set { nodeStates = value; }
    }

    [NotNull]
    public DataMap<INode, Comparison<IEdge>> NodeOrderMap
    {
      get { return nodeOrder ?? (nodeOrder = new DataMap<INode, Comparison<IEdge>>()); }
      set { nodeOrder = value; }
    }

    [NotNull]
    public DataMap<IEdge, object> EdgeValueMap
    {
      get { return edgeValues ?? (edgeValues = new DataMap<IEdge, object>()); }
      set { edgeValues = value; }
    }

    [NotNull]
    public DataMap<IEdge, object> EdgeLabelMap
    {
      get { return edgeLabels ?? (edgeLabels = new DataMap<IEdge, object>()); }
      set { edgeLabels = value; }
    }

    [Nullable]
    public GraphBoundsData LayoutOptions
    {
      get { return layoutOptions ?? (layoutOptions = new GraphBoundsData()); }
      set { layoutOptions = value; }
    }

    [NotNull]
    public DataMap<ILabel, EdgeLabelPlacement> PortStateMap
    {
      get { return portStates ?? (portStates = new DataMap<ILabel, EdgeLabelPlacement>()); }
      set { portStates = value; }
    }

    internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
    {
      // Passes the backing fields rather than the properties, so a map that was never read or set
      // reaches each Apply call as null instead of as a freshly created empty map.
      ApplyNodeMapping<IEdge, EdgeLayoutState>(graph, EdgeLayoutKeys.EdgeStateKey, edgeStates);
      ApplyNodeMapping<INode, NodeLayoutState>(graph, EdgeLayoutKeys.NodeStateKey, nodeStates);
      // The lambda turns each layout-graph item into its original edge through layoutData before a
      // stored Comparison sees it; the 'as Edge' cast gives null for any item that is not an
      // algorithm Edge.
      ApplyComparers<INode, IEdge>(graph, (TypedKey<IComparer<object>>)EdgeLayoutKeys.EdgeComparerKey, nodeOrder,
        item => (IEdge)layoutData.GetOriginalEdge(item as Edge));
      ApplyNodeMapping<IEdge, object>(graph, (TypedKey2<object>)EdgeKeyTable.EdgeValueKey, edgeValues);
      ApplyNodeMapping<IEdge, object>(graph, (TypedKey2<object>)EdgeKeyTable.EdgeLabelKey, edgeLabels);
      ApplySettings<GraphBoundsData>(graph, GraphBoundsData.DataKey, layoutOptions);
      ApplyNodeMapping<ILabel, EdgeLabelPlacement>(graph, LayoutGraphAdapter.EdgeLabelPlacementKey, portStates);
    }
  }
}
