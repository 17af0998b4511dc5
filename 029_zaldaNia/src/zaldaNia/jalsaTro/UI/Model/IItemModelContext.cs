/*
 * Two immutable value types pair a canonical node or port with a flag. When built from a grouping
 * graph, the local item is first swapped for its canonical item.
 */
namespace zaldaNia.jalsaTro.UI.Model {

  public struct FoldedNode {

    internal readonly INode primaryNode;
    internal readonly bool isCollapsed;

    internal FoldedNode(INode node, bool collapsed) {
      primaryNode = node;
      isCollapsed = collapsed;
    }

    /// <summary>
    /// A node given directly as the master is always marked collapsed.
    /// </summary>
    public FoldedNode(INode masterNode) : this(masterNode, true) {}

    public FoldedNode(IGroupingGraph foldedGraph, INode localNode) {
      // The flag is fixed to true here, whatever the node's state in the folded graph.
      primaryNode = foldedGraph.GetCanonicalItem<INode>(localNode);
      isCollapsed = true;
    }

    public INode MasterNode {
      get {
        return primaryNode;
      }
    }

    internal bool Collapsed {
      get {
        return isCollapsed;
      }
    }
  }

  public struct FoldedPort {
    internal readonly IPort primaryPort;
    internal readonly bool isAtDummy;
    internal FoldedPort(IPort port, bool atDummy) {
      primaryPort = port;
      isAtDummy = atDummy;
    }

    /// <summary>
    /// A port given directly as the master defaults to being at a dummy.
    /// </summary>
    public FoldedPort(IPort masterPort) : this(masterPort, true) {}

    public FoldedPort(IGroupingGraph foldedGraph, IPort localPort) {
      primaryPort = foldedGraph.GetCanonicalItem<IPort>(localPort);
      // True exactly when the port's owner, cast to INode, cannot be expanded in the folded graph;
      // the cast throws if the owner is not a node.
      isAtDummy = !foldedGraph.CanExpand((INode)localPort.Owner);
    }

    public IPort MasterPort {
      get {
        return primaryPort;
      }
    }

    public bool AtDummy {
      get {
        return isAtDummy;
      }
    }
  }

}
