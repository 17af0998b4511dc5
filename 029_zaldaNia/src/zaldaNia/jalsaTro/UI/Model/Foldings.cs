using System.Windows;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// This type describes a node on an folded graph.
  /// </summary>
  /// <remarks>
  /// The type is a lightweight representation for either a normal node
  /// of a folded graph or a folder node.
  /// </remarks>
  public struct MasterNodeReference
  {
    /// <summary>
    /// Initializes a new folded node.
    /// </summary>
    internal MasterNodeReference(INode masterNode, bool collapsed)
    {
      this.mainNode = masterNode;
      this.collapsed = collapsed;
    }
    
    /// <summary>
    /// Initializes a new collapsed folded node.
    /// </summary>
    /// <param name="masterNode">The master node on the base graph corresponding
    /// to this folded node.</param>
    public MasterNodeReference(INode masterNode)
      : this(masterNode, true)
    { }

    /// <summary>
    /// Initializes a new collapsed folded node on a folded graph.
    /// </summary>
    /// <param name="foldedGraph">A folded graph containing the master node.</param>
    /// <param name="localNode">A node on the folded graph <see cref="FoldedGraph"/> corresponding
    /// to a node of <see cref="FoldedGraph"/>'s master graph</param>
    public MasterNodeReference(FoldedGraph foldedGraph, INode localNode)
    {
      this.mainNode = foldedGraph.GetMasterItem(localNode);
      this.collapsed = true;
    }

    /// <summary>
    /// Gets the master node on the base graph.
    /// </summary>
    /// <see cref="FoldedGraph"/>
    public INode MasterNode { get { return mainNode; } }

    /// <summary>
    /// Gets a value indicating whether this folded node is collapsed or expanded.
    /// </summary>
    internal bool Collapsed { get { return collapsed; } }

    internal readonly INode mainNode;
    internal readonly bool collapsed;
  }

  /// <summary>
  /// This type describes an edge on an folded graph.
  /// </summary>
  /// <remarks>
  /// The type is a lightweight representation for either a normal port
  /// of a folded graph or a dummy port that represents an edge at a folder node.
  /// </remarks>
  public struct MasterPortReference
  {
    /// <summary>
    /// Initializes a new folded port.
    /// </summary>
    internal MasterPortReference(Port masterPort, bool atDummy)
    {
      this.masterPort = masterPort;
      this.dummyFlag = atDummy;
    }

    /// <summary>
    /// Initializes a new dummy folded port.
    /// </summary>
    /// <param name="masterPort">The port of the base graph corresponding to this folded port.</param>
    public MasterPortReference(Port masterPort)
      : this(masterPort, true)
    { }

    /// <summary>
    /// Initializes a new folded port that is a dummy port if its owner is not expanded.
    /// </summary>
    /// <param name="foldedGraph">A folded graph containing the master port.</param>
    /// <param name="localPort">A port of a node on the folded graph <see cref="FoldedGraph"/>
    /// containing a port corresponding to a port of <see cref="FoldedGraph"/>'s master graph.
    /// </param>
    public MasterPortReference(FoldedGraph foldedGraph, Port localPort)
    {
      this.masterPort = foldedGraph.GetMasterItem(localPort);
      this.dummyFlag = !foldedGraph.IsExpanded((INode)localPort.Owner);
    }

    /// <summary>
    /// Gets the master port on the base graph.
    /// </summary>
    public Port MasterPort { get { return masterPort; } }

    /// <summary>
    /// Gets Whether this port is a dummy port located inside a (direct child) folder node
    /// of the base graph.
    /// </summary>
    public bool AtDummy { get { return dummyFlag; } }

    internal readonly Port masterPort;
    internal readonly bool dummyFlag;
  }
}
