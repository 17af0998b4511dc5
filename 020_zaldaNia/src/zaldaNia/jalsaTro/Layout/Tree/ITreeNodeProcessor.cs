using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Processes a node of the tree.
  /// </summary>
  public interface ITreeNodeProcessor
  {
    /// <summary>
    /// Takes one node of the graph and returns nothing.
    /// </summary>
    void ProcessNode(LayoutGraph graph, Node node);
  }
}
