/*
 * Pairs a node with a collapsed flag, read back through MasterNode and Collapsed. Every public
 * constructor sets the flag to true; only the internal one can store false.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
  public struct FoldedNode
  {
    internal readonly INode Node;
    internal readonly bool IsCollapsed;
    internal FoldedNode(INode node, bool collapsed)
    {
      this.Node = node;
      this.IsCollapsed = collapsed;
    }

    public FoldedNode(INode masterNode) : this(masterNode, true) { }

    /// <summary>
    /// The node stored as master is whatever the view's smdoldlcm returns for the given local node.
    /// </summary>
    public FoldedNode(FoldingView foldedGraph, INode localNode) : this(foldedGraph.smdoldlcm<INode>(localNode), true) { }

    public INode MasterNode
    {
      get
      {
        return this.Node;
      }
    }
    internal bool Collapsed { get { return this.IsCollapsed; } }
  }
}
