using zaldaNia.Graph;

#nullable enable

namespace zxGs {
  /// <summary>
  /// Master graph data of an edge in a folding view.
  /// </summary>
  public class GxYm {
    private readonly txO9 masterEdge;
    private readonly zaldaNia.Graph.INode currentMasterSource;
    private readonly zaldaNia.Graph.INode currentMasterTarget;
    private readonly bool sourceFolded;
    private readonly bool targetFolded;

    /// <summary>
    /// Creates a new instance from explicit values.
    /// </summary>
    /// <param name="masterEdge">The master edge in the master graph.</param>
    /// <param name="currentMasterSource">The current master graph source node, either a folder or the original source node.</param>
    /// <param name="sourceFolded">Whether the source is folded.</param>
    /// <param name="currentMasterTarget">The current master graph target node, either a folder or the original target node.</param>
    /// <param name="targetFolded">Whether the target is folded.</param>
    public GxYm([Fxfb] txO9 masterEdge, [Fxfb] zaldaNia.Graph.INode currentMasterSource, bool sourceFolded,
      [Fxfb] zaldaNia.Graph.INode currentMasterTarget,      bool targetFolded) {
      // No null checks are made here, so callers must pass the master edge and the current end
      // nodes as they are.
      this.masterEdge = masterEdge;
      this.currentMasterSource = currentMasterSource;
      this.currentMasterTarget = currentMasterTarget;
      this.sourceFolded = sourceFolded;
      this.targetFolded = targetFolded;
    }

    /// <summary>
    /// Creates a new instance from an edge of the given <paramref name="foldingView"/>.
    /// </summary>
    /// <param name="foldingView">The view that contains <paramref name="foldingEdge"/>.</param>
    /// <param name="foldingEdge">The edge in the view whose data to use.</param>
    public GxYm([Fxfb] o3Ps foldingView, [Fxfb] txO9 foldingEdge) {
      // The edge and its end nodes are mapped from the view into the master graph. The folded
      // flags are taken from the view nodes, not the master nodes.
      masterEdge = foldingView.s0C1<txO9>(foldingEdge);
      var masterSourceNode = foldingView.s0C1<zaldaNia.Graph.INode>((zaldaNia.Graph.INode) foldingEdge.SourcePort.Owner);
      var masterTargetNode = foldingView.s0C1<zaldaNia.Graph.INode>((zaldaNia.Graph.INode) foldingEdge.TargetPort.Owner);
      currentMasterSource = masterSourceNode;
      currentMasterTarget = masterTargetNode;
      // An end counts as folded whenever the view reports its owner node as not expanded.
      sourceFolded = !foldingView.IsExpanded((zaldaNia.Graph.INode) foldingEdge.SourcePort.Owner);
      targetFolded = !foldingView.IsExpanded((zaldaNia.Graph.INode) foldingEdge.TargetPort.Owner);
    }

    /// <summary>
    /// Gets the master edge in the master graph.
    /// </summary>
    [Fxfb]
    public txO9 KxYn => masterEdge;
    /// <summary>
    /// Gets the current master graph source node, either a folder or the original source node.
    /// </summary>
    [Fxfb]
    public zaldaNia.Graph.INode cxYh => currentMasterSource;
    /// <summary>
    /// Gets whether the source is folded.
    /// </summary>
    public bool qxYu() => sourceFolded;
    /// <summary>
    /// Gets the current master graph target node, either a folder or the original target node.
    /// </summary>
    [Fxfb]
    public zaldaNia.Graph.INode PxYt => currentMasterTarget;
    /// <summary>
    /// Gets whether the target is folded.
    /// </summary>
    public bool MxtW() => targetFolded;
  }

  /// <summary>
  /// Pairs a flag with edge data and exposes both through accessor methods.
  /// </summary>
  internal struct MxtV {
    private readonly bool flag;
    private readonly GxYm info;

    public MxtV(bool flag, GxYm info) {
      this.flag = flag;
      this.info = info;
    }

    internal bool a() => flag;

    internal GxYm b() => info;
  }

  /// <summary>
  /// Pairs an index with edge data. The fields are readonly, so values are fixed once constructed.
  /// </summary>
  internal struct ext0 {
    internal readonly int sxte;
    internal readonly GxYm QxtM;
    public ext0(int index, GxYm info) {
      sxte = index;
      QxtM = info;
    }
  }

  /// <summary>
  /// Pairs an index with a node.
  /// </summary>
  internal struct wxYk {
    internal readonly int nxYA;
    internal readonly zaldaNia.Graph.INode GxYT;
    public wxYk(int index, zaldaNia.Graph.INode node) {
      nxYA = index;
      GxYT = node;
    }
  }

  /// <summary>
  /// Pairs an index with edge data, in the same shape as ext0.
  /// </summary>
  internal struct rxYp {
    internal readonly int txYX;
    internal readonly GxYm exYD;
    public rxYp(int index, GxYm info) {
      txYX = index;
      exYD = info;
    }
  }
}
