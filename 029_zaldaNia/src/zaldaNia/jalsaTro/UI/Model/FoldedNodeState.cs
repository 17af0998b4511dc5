/*
 * Two read-only value types each pair a graph element with a flag. The node state holds a master
 * node and a collapsed flag, and the port state holds a master port and an AtDummy flag. The
 * constructors that take a folding view first map the local element to its visible ancestor.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
public struct FoldedNodeState
{
    internal readonly INode Node;
    internal readonly bool CollapsedFlag;

    internal FoldedNodeState(INode masterNode, bool collapsed)
    {
      Node = masterNode;
      CollapsedFlag = collapsed;
    }

    /// <summary>
    /// Both public node constructors set Collapsed to true, so only the internal one can record an
    /// expanded state.
    /// </summary>
    public FoldedNodeState(INode masterNode)
      : this(masterNode, true)
    {
    }

    public FoldedNodeState(IFoldingView foldedGraph, INode localNode)
      : this(foldedGraph.GetVisibleAncestor<INode>(localNode), true)
    {
    }

    public INode MasterNode
    {
      get
      {
        return Node;
      }
    }

    internal bool Collapsed
    {
      get
      {
        return CollapsedFlag;
      }
    }
  }

    public struct FoldedPortState
{
    internal readonly IPort Port;
    internal readonly bool DummyFlag;

    internal FoldedPortState(IPort masterPort, bool atDummy)
    {
      Port = masterPort;
      DummyFlag = atDummy;
    }

    public FoldedPortState(IPort masterPort)
      : this(masterPort, true)
    {
    }

    /// <summary>
    /// AtDummy is the negation of fsmanmnipr on the port's owner. That owner must be an INode, or
    /// the cast throws.
    /// </summary>
    public FoldedPortState(IFoldingView foldedGraph, IPort localPort)
      : this(foldedGraph.GetVisibleAncestor<IPort>(localPort), !foldedGraph.fsmanmnipr((INode) localPort.Owner))
    {
    }

    public IPort MasterPort
    {
      get
      {
        return Port;
      }
    }

    public bool AtDummy
    {
      get
      {
        return DummyFlag;
      }
    }
  }
}
