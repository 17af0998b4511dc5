using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
  /// <summary>
  /// Collects the registered node data for the layout graph.
  /// </summary>
  public class NodeDataStage : LayoutBindingBase
  {
    private MappingRegistry<INode, NodeDataValue> nodeData;

    /// <summary>
    /// The registry of node data. It is created empty if no registry is set.
    /// </summary>
    [NotNull]
    public MappingRegistry<INode, NodeDataValue> NodeData
    {
      get { return nodeData ?? (nodeData = new MappingRegistry<INode, NodeDataValue>()); }
      set { nodeData = value; }
    }

    internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
    {
      // Checks the field, not the property, so reading NodeData never creates an empty registry
      // just to collect nothing; without a registry no values are collected.
      if (nodeData != null)
      {
        nodeData.CollectValues(graph, scope, null, NodeDataKeys.ValueKey);
      }
    }
  }
}
