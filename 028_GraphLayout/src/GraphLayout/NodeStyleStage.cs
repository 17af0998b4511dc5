/*
 * Copies per-node state and per-node data records onto the layout graph under their keys, then
 * lets the label placement object apply itself with the same graph, scope and layout data; getters
 * create empty containers on first use.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
  /// <summary>
  /// Passes node settings and label placement on to the layout graph.
  /// </summary>
  public class NodeStyleStage : LayoutBindingBase
  {
    private DataMap<INode, NodeState> nodeStates;
    private GridPlacement labels;
    private DataMap<INode, NodeDataRecord> nodeTypes;

    [NotNull]
    public DataMap<INode, NodeState> NodeStates
    {
      get { return nodeStates ?? (nodeStates = new DataMap<INode, NodeState>()); }
      set { nodeStates = value; }
    }

    [NotNull]
    public GridPlacement Labels
    {
      get { return labels ?? (labels = new GridPlacement()); }
      set { labels = value; }
    }

    [NotNull]
    public DataMap<INode, NodeDataRecord> NodeTypes
    {
      get { return nodeTypes ?? (nodeTypes = new DataMap<INode, NodeDataRecord>()); }
      set { nodeTypes = value; }
    }

    internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
    {
      ApplyNodeMapping<INode, NodeState>(graph, NodeStateKeys.StateKey, nodeStates);
      ApplyNodeMapping<INode, NodeDataRecord>(graph, NodeDataRecord.DataKey, nodeTypes);
      // Labels is applied through its own ApplyLayout rather than as a map, and the null check
      // skips it when the property was never read or assigned.
      if (labels != null)
      {
        labels.ApplyLayout(graph, scope, layoutData);
      }
    }
  }
}
