using System;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The key suitable for querying both master and local graphs
  /// with the <seealso cref="zaldaNia.jalsaTro.UI.Model.INode"/> type.
  /// </summary>
  public struct FoldedNode
  {
#region Fields
    internal readonly INode masterNode;
    internal readonly Boolean isCollapsed;
#endregion

#region Constructors
    internal FoldedNode( INode masterNode, Boolean collapsed )
    {
      this.masterNode = masterNode;
      this.isCollapsed = collapsed;
    }

    public FoldedNode( INode masterNode ) : this( masterNode, true )
    {
    }

    public FoldedNode( IFoldedDigraph foldedGraph, INode localNode )
    {
      this.masterNode = foldedGraph.GetMasterElement(localNode);
      this.isCollapsed = true;
    }
#endregion

#region Properties
    /// <summary>
    /// Describes the system node which is  expanded  or not to represent a master node element.
    /// </summary>
    public INode MasterNode{ get { return this.masterNode; } }

    internal Boolean Collapsed { get { return this.isCollapsed; } }
#endregion
  }

  /// <summary>
  /// The key suitable for querying both the master and local graphs
  /// with the <seealso cref="zaldaNia.jalsaTro.UI.Model.IPort"/> type.
  /// </summary>
  public struct FoldedPort
  {
#region Fields
    internal readonly IPort masterPort;
    internal readonly Boolean isDummy;
#endregion

#region Constructors
    internal FoldedPort( IPort masterPort, Boolean atDummy )
    {
      this.masterPort = masterPort;
      this.isDummy = atDummy;
    }

    public FoldedPort( IPort masterPort ) : this( masterPort, true )
    {
    }

    public FoldedPort( IFoldedDigraph foldedGraph, IPort localPort )
    {
      this.masterPort = foldedGraph.GetMasterElement(localPort);
      this.isDummy = !foldedGraph.Contains( (INode)localPort.Owner );
    }
#endregion

#region Properties
    /// <summary>
    /// Describes the system port element  from the master graph.
    /// </summary>
    public IPort MasterPort { get { return this.masterPort; } }

    /// <summary>
    /// Describes whether the port is placed on a dummy node or not.
    /// </summary>
    public Boolean AtDummy { get { return this.isDummy; } }
#endregion
  }
}
