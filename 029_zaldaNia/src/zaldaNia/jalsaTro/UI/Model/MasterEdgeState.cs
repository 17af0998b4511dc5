namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Stores which edges ends are connected to collapsed group nodes.
  /// </summary>
  public struct MasterEdgeState {
    internal readonly IEdge masterEdge;
    internal readonly INode currentMasterSource;
    internal readonly INode currentMasterTarget;
    internal readonly bool sourceCollapsed;
    internal readonly bool targetCollapsed;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:MasterEdgeState"/> struct.
    /// </summary>
    /// <param name="masterEdge">The master edge.</param>
    /// <param name="currentMasterSource">The current master source.</param>
    /// <param name="sourceCollapsed">if set to <c>true</c> [source collapsed].</param>
    /// <param name="currentMasterTarget">The current master target.</param>
    /// <param name="targetCollapsed">if set to <c>true</c> [target collapsed].</param>
    public MasterEdgeState(IEdge masterEdge, INode currentMasterSource, bool sourceCollapsed, INode currentMasterTarget, bool targetCollapsed) {
      this.masterEdge = masterEdge;
      this.currentMasterSource = currentMasterSource;
      this.currentMasterTarget = currentMasterTarget;
      // An end also counts as collapsed when the master edge now runs to a node other than its
      // real port owner, meaning it was redirected to a collapsed ancestor.
      this.sourceCollapsed = sourceCollapsed || masterEdge != null && !ReferenceEquals(masterEdge.SourcePort.Owner, currentMasterSource);
      this.targetCollapsed = targetCollapsed || masterEdge != null && !ReferenceEquals(masterEdge.TargetPort.Owner, currentMasterTarget);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="T:MasterEdgeState"/> struct.
    /// </summary>
    /// <param name="foldedGraph">The folded graph.</param>
    /// <param name="dummyEdge">The dummy edge.</param>
    public MasterEdgeState(IFoldingView foldedGraph, IEdge dummyEdge) {
      // The dummy edge's end nodes are looked up in the view to find their master nodes; the casts
      // assume both ports belong to nodes.
      masterEdge = foldedGraph.FindMasterItem<IEdge>(dummyEdge);
      currentMasterSource = foldedGraph.FindMasterItem<INode>((INode)dummyEdge.SourcePort.Owner);
      currentMasterTarget = foldedGraph.FindMasterItem<INode>((INode)dummyEdge.TargetPort.Owner);
      // Collapsed here means the view node at that end is not expanded.
      sourceCollapsed = !foldedGraph.IsExpanded((INode)dummyEdge.SourcePort.Owner);
      targetCollapsed = !foldedGraph.IsExpanded((INode)dummyEdge.TargetPort.Owner);
    }

    internal EdgePortState GetPortState(bool source) {
      // Needs a non-null master edge; a state built with a null edge would throw here.
      if (source) return new EdgePortState(masterEdge.SourcePort, sourceCollapsed);
      return new EdgePortState(masterEdge.TargetPort, targetCollapsed);
    }

    internal MasterEdgeEnd CreateEndState(bool source) {
      return new MasterEdgeEnd(source, this);
    }

    /// <summary>
    /// Gets the master edge.
    /// </summary>
    /// <value>The master edge.</value>
    public IEdge MasterEdge {
      get { return masterEdge; }
    }

    /// <summary>
    /// Gets the current master source.
    /// </summary>
    /// <value>The current master source.</value>
    public INode CurrentMasterSource {
      get { return currentMasterSource; }
    }
    /// <summary>
    /// Gets the current master target.
    /// </summary>
    /// <value>The current master target.</value>
    public INode CurrentMasterTarget {
      get { return currentMasterTarget; }
    }
    /// <summary>
    /// Gets a value indicating whether [source is collapsed].
    /// </summary>
    /// <value><c>true</c> if [source is collapsed]; otherwise, <c>false</c>.</value>
    public bool SourceIsCollapsed {
      get { return sourceCollapsed; }
    }
    /// <summary>
    /// Gets a value indicating whether [target is collapsed].
    /// </summary>
    /// <value><c>true</c> if [target is collapsed]; otherwise, <c>false</c>.</value>
    public bool TargetIsCollapsed {
      get { return targetCollapsed; }
    }
  }
}
