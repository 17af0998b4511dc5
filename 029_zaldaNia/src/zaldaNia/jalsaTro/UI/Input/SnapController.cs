/*
 * Computes snapping for an interactive drag of graph nodes, bends, ports and edge ends, in three
 * phases driven by the SnapContext base class. InitializeDrag creates the per-drag maps and sorted
 * trees, and the Add methods record what moves and how. FinishInitialization then works out the
 * fixed nodes, gathers snap lines from the CollectSnapLines event, item handlers and sweep-line
 * passes over node pairs, crops those lines, and sets up edge snap handlers. Each SnapSearching
 * event matches the drag delta against x and y candidates, axis-aligned segment pairs, edge
 * handlers and optional orthogonal lines. CleanUp drops the state and lets edge handlers finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;
using RectD = zaldaNia.Canvas.Geometry.Structs.RectD;
using ResourceKey = System.Windows.ResourceKey;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides snapping information while <see cref="INode" />, <see cref="IPort" /> and <see cref="IBend" /> items are moved.
  /// </summary>
  /// <seealso cref="SnapLine"/>
  public class SnapController : SnapContext
  {
    /// <summary>
    /// Default for GridSnapDistance. Both node-pair callbacks also reuse it as the smallest shared
    /// extent, 10 units, for which a pair of nodes gets snap lines.
    /// </summary>
    private const double DEFAULT_GRID_SNAP_DISTANCE= 10.0d;

    /// <summary>
    /// The four stores hold the lines collected in FinishInitialization. CollectSnapLines handlers
    /// fill them through FixedSnapLineInputMode. Node-pair lines go to the node store and
    /// optionally to the segment store. Segment pairs query the segment and additional stores.
    /// </summary>
    private readonly SnapLineStore fixedNodeSnapLines = new SnapLineStore();
    private readonly SnapLineStore fixedSegmentSnapLines = new SnapLineStore();
    private readonly SnapLineStore fixedPortSnapLines = new SnapLineStore();
    private readonly SnapLineStore additionalSnapLines = new SnapLineStore();
    private CanvasControl canvasControl;
    /// <summary>
    /// Per-drag move registries keyed by item. They are null outside a drag, which turns the
    /// Add...Move methods into no-ops and makes the Get...Move methods fall back to defaults.
    /// </summary>
    private Dictionary<INode, NodeMove> nodesToBeMoved;
    private Dictionary<IBend, BendMoveDrag> bendsToBeMoved;
    private Dictionary<IPort, PortMove> portsToBeMoved;
    /// <summary>
    /// Keyed by KeyFactory.Create(edge, isSourceEnd), so the two ends of an edge get separate
    /// entries. AddEdgeEndMove and GetEdgeEndMove must build the key the same way.
    /// </summary>
    private Dictionary<object, EdgeEndMove> edgesToBeMoved;
    /// <summary>
    /// Nodes registered through AddFixedNode. They are left out of the fixed set, and GetPortMove
    /// gives their ports NonLinearMove.
    /// </summary>
    private System.Collections.Generic.HashSet<INode> reshapedNodes;
    private ICollection<SegmentPairSnapper> segmentPairs;
    /// <summary>
    /// Candidates are kept in sorted red-black trees so that SnapToCandidates can find the
    /// neighbours of the current delta by a tree search instead of a scan. They are filled through
    /// AddXCandidate and AddYCandidate.
    /// </summary>
    private RedBlackTree<SnapCandidate> xCandidates;
    private RedBlackTree<SnapCandidate> yCandidates;
    /// <summary>
    /// Node widths and heights grouped into one bucket per distinct size, sorted by size, for
    /// TryGetWidthSnap and TryGetHeightSnap.
    /// </summary>
    private RedBlackTree<CoordinateBucket> widthBuckets;
    private RedBlackTree<CoordinateBucket> heightBuckets;
    /// <summary>
    /// Graph nodes that neither move, nor are reshaped, nor are ancestors of moved nodes.
    /// CollectFixedNodes computes them once per drag, and node, port, pair, crop and size
    /// collection all iterate this set.
    /// </summary>
    private System.Collections.Generic.HashSet<INode> fixedNodes;
    [CanBeNull]
    private IGraph graph;
    private List<EdgeSnapContext> edgeSnapContexts;

    private bool collectEdgeSnapLines = true;
    private bool collectNodeSizes = true;
    private bool collectNodeSnapLines = true;
    private bool collectPortSnapLines = true;
    private bool snapBendAdjacentSegments = true;
    private bool snapPortAdjacentSegments = true;
    private bool snapSegmentsToSnapLines = true;
    private bool snapBendsToSnapLines = false;
    private bool snapNodesToSnapLines = true;
    private double nodeToNodeDistance = 0.0d;
    private double nodeToEdgeDistance = -1.0d;
    private double edgeToEdgeDistance = 0.0d;
    private bool snapOrthogonalMovement;
    private bool collectNodePairCenterSnapLines;
    private bool collectNodePairSnapLines = true;
    private double snapLineExtension;
    private bool cropSnapLines;

    /// <summary>
    /// Sets the options through their properties. The values agree with the DefaultValue attributes
    /// where those exist, and SnapDistance starts at 5.
    /// </summary>
    public SnapController()
    {
      CollectNodeSnapLines = true;
      CollectEdgeSnapLines = true;
      CollectPortSnapLines = true;
      CollectNodeSizes = true;
      CollectNodePairSegmentSnapLines = true;
      CollectNodePairSnapLines = true;
      CollectNodePairCenterSnapLines = false;
      GridSnapping = GridStyles.None;
      GridSnapDistance = DEFAULT_GRID_SNAP_DISTANCE;
      SnapSegmentsToSnapLines = true;
      SnapNodesToSnapLines = true;
      SnapDistance = 5d;
      SnapLineExtension = 40d;
      SnapBendsToSnapLines = false;
      SnapBendAdjacentSegments = true;
      SnapPortAdjacentSegments = true;
      NodeToEdgeDistance = -1d;
      EdgeToEdgeDistance = 0d;
      NodeToNodeDistance = 0d;
      CropSnapLines = true;
      // The controller handles its own search event, so every search raised through the base class
      // runs the matching implemented here.
      SnapSearching += OnSnapSearching;
    }

    /// <summary>
    /// Runs for each snap search during a drag, in a fixed order: x candidates, y candidates, each
    /// segment pair, each edge handler, then orthogonal lines. Every step only adds results to
    /// args; nothing here chooses among them.
    /// </summary>
    private void OnSnapSearching(object sender, SnapSearchEventArgs args)
    {
      // A null graph means InitializeDrag found no graph, or CleanUp has already run, so the
      // per-drag trees and lists are not ready.
      if (graph == null)
      {
        return;
      }
      SnapToCandidates(xCandidates, args, true);
      SnapToCandidates(yCandidates, args, false);
      if (segmentPairs != null)
      {
        foreach (SegmentPairSnapper pair in segmentPairs)
        {
          SnapSegmentPair(args, pair);
        }
      }
      if (edgeSnapContexts != null)
      {
        foreach (EdgeSnapContext context in edgeSnapContexts)
        {
          context.Snap(this, args);
        }
      }
      if (SnapOrthogonalMovement)
      {
        AddOrthogonalSnapResults(args);
      }
    }

    /// <summary>
    /// Offers a line through the original location along the main drag direction when the sideways
    /// deviation is below the snap distance. Example: delta (3, 40) with snap distance 5 gives 3
    /// &lt; 40 and 3 &lt; 5, so a vertical line is offered at the original X with offset -3,
    /// snapped point (original X, new Y) and weight 10.
    /// </summary>
    private void AddOrthogonalSnapResults(SnapSearchEventArgs args)
    {
      PointD delta = args.Delta;
      double snapDistance = args.SnapDistance;
      PointD originalLocation = args.OriginalLocation;
      PointD newLocation = args.NewLocation;
      // When the absolute x and y deltas are equal, the horizontal branch is taken.
      if (Math.Abs(delta.X) < Math.Abs(delta.Y))
      {
        if (Math.Abs(delta.X) < snapDistance)
        {
          var verticalLine = new SnapLine(Orientation2.Vertical, Alignment.Center, SnapLine.SnapLineExtendedVariableLineKey,
                                          originalLocation, "Orthogonal.Vertical", 10d);
          args.AddSnapResult(new SnapLineSnapResult(10d, -delta.X, "Orthogonal.Vertical", verticalLine,
                                                    new PointD(verticalLine.Coordinates.X, newLocation.Y), null));
        }
      }
      else if (Math.Abs(delta.Y) < snapDistance)
      {
        var horizontalLine = new SnapLine(Orientation2.Horizontal, Alignment.Center, SnapLine.SnapLineExtendedVariableLineKey,
                                          originalLocation, "Orthogonal.Horizontal", 10d);
        args.AddSnapResult(new SnapLineSnapResult(10d, -delta.Y, "Orthogonal.Horizontal", horizontalLine,
                                                  new PointD(newLocation.X, horizontalLine.Coordinates.Y), null));
      }
    }

    /// <summary>
    /// Snaps one axis-aligned segment against the segment store and the additional store. It also
    /// snaps to the grid, but only while grid snapping is on and a bend grid provider is set.
    /// </summary>
    private void SnapSegmentPair(SnapSearchEventArgs args, SegmentPairSnapper pair)
    {
      pair.SnapToLines(args, fixedSegmentSnapLines);
      pair.SnapToLines(args, additionalSnapLines);
      if (GridSnapping != GridStyles.None && BendGridConstraintProvider != null)
      {
        args.AddSnapResult(pair.CreateBendSnap(args.Context, BendGridConstraintProvider, args.Delta, GridSnapDistance, GridSnapping));
      }
    }

    /// <summary>
    /// Drops the per-drag state. Edge contexts receive FinishSnapping before the list is discarded,
    /// and base.CleanUp runs after the local state is gone.
    /// </summary>
    protected override void CleanUp()
    {
      nodesToBeMoved = null;
      reshapedNodes = null;
      bendsToBeMoved = null;
      portsToBeMoved = null;
      edgesToBeMoved = null;
      // The stores are reset rather than replaced, because they are readonly and also back the
      // public snap line properties.
      fixedNodeSnapLines.Reset();
      fixedSegmentSnapLines.Reset();
      additionalSnapLines.Reset();
      fixedPortSnapLines.Reset();
      xCandidates = null;
      yCandidates = null;
      fixedNodes = null;
      canvasControl = null;
      graph = null;
      if (edgeSnapContexts != null)
      {
        foreach (EdgeSnapContext context in edgeSnapContexts)
        {
          context.Finish(this);
        }
        edgeSnapContexts = null;
      }
      base.CleanUp();
    }

    /// <summary>
    /// Starts a drag. The per-drag collections are created only when the context yields a graph;
    /// without one they stay null and the registration methods ignore their input. Moves registered
    /// after FinishInitialization are not reflected in the fixed nodes or the edge contexts.
    /// </summary>
    public override void InitializeDrag(IInputModeContext context, PointD originalLocation)
    {
      base.InitializeDrag(context, originalLocation);
      graph = GraphExtensions.GetGraph(context);
      if (graph != null)
      {
        canvasControl = context.CanvasControl;
        nodesToBeMoved = new Dictionary<INode, NodeMove>();
        reshapedNodes = new System.Collections.Generic.HashSet<INode>();
        bendsToBeMoved = new Dictionary<IBend, BendMoveDrag>();
        portsToBeMoved = new Dictionary<IPort, PortMove>();
        edgesToBeMoved = new Dictionary<object, EdgeEndMove>();
        fixedNodeSnapLines.Reset();
        fixedSegmentSnapLines.Reset();
        fixedPortSnapLines.Reset();
        additionalSnapLines.Reset();
        widthBuckets = new RedBlackTree<CoordinateBucket>();
        heightBuckets = new RedBlackTree<CoordinateBucket>();
        fixedNodes = new System.Collections.Generic.HashSet<INode>();
        xCandidates = new RedBlackTree<SnapCandidate>();
        yCandidates = new RedBlackTree<SnapCandidate>();
        segmentPairs = new List<SegmentPairSnapper>();
        edgeSnapContexts = new List<EdgeSnapContext>();
      }
    }

    /// <summary>
    /// Read-only view for subclasses. Outside a drag it returns an empty collection rather than
    /// null.
    /// </summary>
    protected ICollection<INode> FixedNodes
    {
      get
      {
        ICollection<INode> nodes = fixedNodes;
        if (nodes == null)
        {
          nodes = EmptyCollection<INode>.Instance;
        }
        return nodes;
      }
    }

    /// <summary>
    /// Builds all snap data once per drag, after the moves are registered, and the order matters.
    /// Fixed nodes come first because node, port, pair, crop and size collection iterate them.
    /// Custom CollectSnapLines handlers run before the built-in collectors. Cropping runs once
    /// node, segment and port lines exist. Edge contexts come last so that GetEdgePath sees every
    /// registered move.
    /// </summary>
    public override void FinishInitialization()
    {
      if (CurrentInputModeContext != null && graph != null)
      {
        // The args wrap the stores' live collections, so handlers add lines to them directly. Each
        // store's sorted flag is still false from Reset, so the store's first query sorts
        // everything added here into buckets.
        var args = new FixedSnapLineInputMode(CurrentInputModeContext, fixedNodeSnapLines.SnapLines,
                                              fixedSegmentSnapLines.SnapLines, fixedPortSnapLines.SnapLines,
                                              additionalSnapLines.SnapLines);
        CollectFixedNodes(reshapedNodes, fixedNodes);
        OnCollectSnapLines(args);
        if (CollectEdgeSnapLines)
        {
          OnCollectEdgeSnapLines(args);
        }
        if (CollectNodeSnapLines)
        {
          OnCollectNodeSnapLines(args);
        }
        if (CollectPortSnapLines)
        {
          OnCollectPortSnapLines(args);
        }
        // Pair lines are built only when nodes or bends move; a drag of only ports or edge ends
        // skips them.
        if (NodesToBeMovedCount + bendsToBeMoved.Count > 0)
        {
          OnCollectNodePairSnapLines();
        }
        // Cropping shortens node, segment and port lines at the fixed nodes they run into.
        // Additional lines keep their full length.
        if (CropSnapLines)
        {
          CropFixedSnapLines(fixedNodeSnapLines.SnapLines, fixedSegmentSnapLines.SnapLines, fixedPortSnapLines.SnapLines);
        }
        InitializeEdgeSnapping();
        // Size buckets are filled only when AddFixedNode has registered at least one node.
        if (CollectNodeSizes && reshapedNodes.Count > 0)
        {
          CollectFixedNodeBounds();
        }
      }
      base.FinishInitialization();
    }

    /// <summary>
    /// Ignored outside a drag, when the tree is null.
    /// </summary>
    internal void AddXCandidate(SnapCandidate candidate)
    {
      if (xCandidates != null)
      {
        xCandidates.Add(candidate);
      }
    }

    internal void AddYCandidate(SnapCandidate candidate)
    {
      if (yCandidates != null)
      {
        yCandidates.Add(candidate);
      }
    }

    /// <summary>
    /// Collects each edge whose shape can change in this drag and gives it an edge snap context.
    /// Edges come from moved bends, from ports with the LinearMove flag, from registered edge ends,
    /// and from the unregistered ports of moved nodes whose move type is not Fixed. The HashSet
    /// ensures one context per edge even when several sources name the same edge.
    /// </summary>
    private void InitializeEdgeSnapping()
    {
      var edges = new System.Collections.Generic.HashSet<IEdge>();
      foreach (KeyValuePair<IBend, BendMoveDrag> entry in bendsToBeMoved)
      {
        edges.Add(entry.Value.Bend.Owner);
      }
      foreach (KeyValuePair<IPort, PortMove> entry in portsToBeMoved)
      {
        // This is a bit test, so any move type that includes the LinearMove flag counts.
        if ((entry.Value.MoveType & PortMovementModes.LinearMove) != 0)
        {
          foreach (IEdge edge in GraphExtensions.GetEdges(graph, entry.Value.Port))
          {
            edges.Add(edge);
          }
        }
      }
      foreach (KeyValuePair<object, EdgeEndMove> entry in edgesToBeMoved)
      {
        edges.Add(entry.Value.Edge);
      }
      foreach (KeyValuePair<INode, NodeMove> entry in nodesToBeMoved)
      {
        if (entry.Value.MoveType == PortMovementModes.Fixed)
        {
          continue;
        }
        foreach (IPort port in entry.Value.Node.Ports)
        {
          // Ports with their own PortMove entry were already decided by the port loop above, so
          // the node's move type does not override them.
          if (portsToBeMoved.ContainsKey(port))
          {
            continue;
          }
          foreach (IEdge edge in GraphExtensions.GetEdges(graph, port))
          {
            edges.Add(edge);
          }
        }
      }
      foreach (IEdge edge in edges)
      {
        InitializeEdgeSnapContext(edge);
      }
    }

    /// <summary>
    /// Edges without an IEdgeSnapHandler get no context. The path is fixed at this point, so the
    /// handler sees no move registered later. The context joins the list before Initialize runs.
    /// </summary>
    private void InitializeEdgeSnapContext([NotNull] IEdge edge)
    {
      IEdgeSnapHandler handler = edge.Get<IEdgeSnapHandler>();
      if (handler != null)
      {
        MoveAnchor[] path = GetEdgePath(edge);
        var context = new EdgeSnapContext(path, handler, edge);
        edgeSnapContexts.Add(context);
        context.Initialize(this);
      }
    }

    /// <summary>
    /// The delegate is copied to a local first, so an unsubscription between the null test and the
    /// call cannot leave it null.
    /// </summary>
    protected virtual void OnCollectSnapLines([NotNull] FixedSnapLineInputMode args)
    {
      EventHandler<FixedSnapLineInputMode> handler = CollectSnapLines;
      if (handler != null)
      {
        handler(this, args);
      }
    }

    public event EventHandler<FixedSnapLineInputMode> CollectSnapLines;

    /// <summary>
    /// Registers a plain drag of one item with LinearMove. Only nodes, bends and ports are
    /// accepted; any other item throws ArgumentException. A repeated item is merged by the
    /// Add...Move methods.
    /// </summary>
    public virtual void AddMovedItem([NotNull] IModelItem item)
    {
      if (item is INode)
      {
        AddNodeMove(new NodeMove((INode) item, PortMovementModes.LinearMove));
      }
      else if (item is IBend)
      {
        AddBendMove(new BendMoveDrag(item as IBend, PortMovementModes.LinearMove));
      }
      else if (item is IPort)
      {
        AddPortMove(new PortMove(item as IPort, PortMovementModes.LinearMove));
      }
      else
      {
        throw new ArgumentException(item + " not supported. Only INode, IBend, or IPort are supported.");
      }
    }

    /// <summary>
    /// Puts the node into the reshaped set, not the fixed one. CollectFixedNodes then leaves it out
    /// of the fixed set, its ports resolve to NonLinearMove, and size buckets get collected. The
    /// method relies on InitializeDrag having created that set, and non-node items throw.
    /// </summary>
    public virtual void AddFixedNode([NotNull] IModelItem item)
    {
      if (item is INode)
      {
        reshapedNodes.Add(item as INode);
        return;
      }
      throw new ArgumentException(item + " not supported. Only INode is supported.");
    }

    [DefaultValue(true)]
    public bool CollectEdgeSnapLines
    {
      get { return collectEdgeSnapLines; }
      set { collectEdgeSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool CollectNodeSizes
    {
      get { return collectNodeSizes; }
      set { collectNodeSizes = value; }
    }

    [DefaultValue(true)]
    public bool CollectNodeSnapLines
    {
      get { return collectNodeSnapLines; }
      set { collectNodeSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool CollectPortSnapLines
    {
      get { return collectPortSnapLines; }
      set { collectPortSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool SnapBendAdjacentSegments
    {
      get { return snapBendAdjacentSegments; }
      set { snapBendAdjacentSegments = value; }
    }

    [DefaultValue(true)]
    public bool SnapPortAdjacentSegments
    {
      get { return snapPortAdjacentSegments; }
      set { snapPortAdjacentSegments = value; }
    }

    [DefaultValue(true)]
    public bool SnapSegmentsToSnapLines
    {
      get { return snapSegmentsToSnapLines; }
      set { snapSegmentsToSnapLines = value; }
    }

    [DefaultValue(false)]
    public bool SnapBendsToSnapLines
    {
      get { return snapBendsToSnapLines; }
      set { snapBendsToSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool SnapNodesToSnapLines
    {
      get { return snapNodesToSnapLines; }
      set { snapNodesToSnapLines = value; }
    }

    /// <summary>
    /// The minimum distance that should be maintained between two nodes when snapping.
    /// </summary>
    /// <value>The node to node distance for snapping. Default is 0.0</value>
    [DefaultValue(0.0)]
    public double NodeToNodeDistance
    {
      get { return nodeToNodeDistance; }
      set { nodeToNodeDistance = value; }
    }

    /// <summary>
    /// The minimum distance that should be maintained between nodes and edges when snapping.
    /// </summary>
    /// <value>
    /// The node to edge distance for snapping. This is the default for new instances of this mode, and
    /// it is -1.0.
    /// </value>
    [DefaultValue(-1.0)]
    public double NodeToEdgeDistance
    {
      get { return nodeToEdgeDistance; }
      set { nodeToEdgeDistance = value; }
    }

    /// <summary>
    /// The minimum distance that should be maintained between two edges when snapping.
    /// </summary>
    /// <value>The edge to edge distance for snapping. Default is 0.0</value>
    [DefaultValue(0.0)]
    public double EdgeToEdgeDistance
    {
      get { return edgeToEdgeDistance; }
      set { edgeToEdgeDistance = value; }
    }

    [DefaultValue(false)]
    public bool SnapOrthogonalMovement
    {
      get { return snapOrthogonalMovement; }
      set { snapOrthogonalMovement = value; }
    }

    [DefaultValue(false)]
    public bool CollectNodePairCenterSnapLines
    {
      get { return collectNodePairCenterSnapLines; }
      set { collectNodePairCenterSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool CollectNodePairSnapLines
    {
      get { return collectNodePairSnapLines; }
      set { collectNodePairSnapLines = value; }
    }

    [DefaultValue(true)]
    public bool  CollectNodePairSegmentSnapLines
    {
      get; set;
    }


    #region Grid snapping

    public GridStyles GridSnapping { get; set; }

    [DefaultValue(DEFAULT_GRID_SNAP_DISTANCE)]
    public double GridSnapDistance { get; set; }

    /// <summary>
    /// Gets or sets the node grid constraint provider.
    /// </summary>
    [CanBeNull]
    public IGridSnapper<INode> NodeGridConstraintProvider { get; set; }

    /// <summary>
    /// Gets or sets the bend grid constraint provider.
    /// </summary>
    [CanBeNull]
    public IGridSnapper<IBend> BendGridConstraintProvider { get; set; }

    /// <summary>
    /// Gets or sets the port grid constraint provider.
    /// </summary>
    [CanBeNull]
    public IGridSnapper<IPort> PortGridConstraintProvider { get; set; }

    #endregion Grid snapping

    /// <summary>
    /// Distance by which node-pair snap lines extend past the outer edges of the two nodes; 40 by
    /// default.
    /// </summary>
    [DefaultValue(40d)]
    public double SnapLineExtension
    {
      get { return snapLineExtension; }
      set { snapLineExtension = value; }
    }

    /// <summary>
    /// When true, FinishInitialization crops fixed node, segment and port lines at fixed nodes. The
    /// constructor sets it to true.
    /// </summary>
    public bool CropSnapLines
    {
      get { return cropSnapLines; }
      set { cropSnapLines = value; }
    }

    /// <summary>
    /// Registers a node move. A second registration for the same node combines its flags with the
    /// stored entry instead of adding another entry. Calls outside a drag are ignored.
    /// </summary>
    public virtual void AddNodeMove(NodeMove info)
    {
      if (nodesToBeMoved != null)
      {
        NodeMove nmi;
        if (nodesToBeMoved.TryGetValue(info.Node, out nmi))
        {
          nmi.MoveType |= info.MoveType;
          return;
        }
        nodesToBeMoved.Add(info.Node, info);
      }
    }

    public virtual void AddBendMove(BendMoveDrag info)
    {
      if (bendsToBeMoved != null)
      {
        BendMoveDrag bmi;
        if (bendsToBeMoved.TryGetValue(info.Bend, out bmi))
        {
          bmi.MoveType |= info.MoveType;
          return;
        }
        bendsToBeMoved.Add(info.Bend, info);
      }
    }

    public virtual void AddPortMove(PortMove info)
    {
      if (portsToBeMoved != null)
      {
        PortMove pmi;
        if (portsToBeMoved.TryGetValue(info.Port, out pmi))
        {
          pmi.MoveType |= info.MoveType;
          return;
        }
        portsToBeMoved.Add(info.Port, info);
      }
    }

    /// <summary>
    /// Follows the same merge rule as the other registrations. The key combines the edge and the
    /// end, so source and target ends stay apart.
    /// </summary>
    public virtual void AddEdgeEndMove(EdgeEndMove info)
    {
      if (edgesToBeMoved != null)
      {
        EdgeEndMove emi;
        object key = KeyFactory.Create(info.Edge, info.SourceEnd);
        if (edgesToBeMoved.TryGetValue(key, out emi))
        {
          emi.MoveType |= info.MoveType;
          return;
        }
        edgesToBeMoved.Add(key, info);
      }
    }

    /// <summary>
    /// Builds an edge's anchor sequence: the source end, each bend in order, then the target end,
    /// so the array has Bends.Count + 2 entries. Each end uses a registered edge-end move if one
    /// exists, otherwise the port's move, and unregistered bends are marked Fixed. Example: for an
    /// edge with two bends where only the first is dragged, the result is [port move, dragged bend,
    /// fixed bend, port move].
    /// </summary>
    [NotNull]
    public virtual MoveAnchor[] GetEdgePath([NotNull] IEdge edge)
    {
      MoveAnchor[] moveTypes = new MoveAnchor[edge.Bends.Count + 2];
      MoveAnchor sourceMove = GetEdgeEndMove(edge, /*isSource*/true);
      if (sourceMove == null)
      {
        sourceMove = GetPortMove(edge.SourcePort);
      }
      moveTypes[0] = sourceMove;

      int i = 1;
      foreach (IBend bend in edge.Bends)
      {
        BendMoveDrag move;
        if (!bendsToBeMoved.TryGetValue(bend, out move))
        {
          move = new BendMoveDrag(bend, PortMovementModes.Fixed);
        }
        moveTypes[i++] = move;
      }

      MoveAnchor targetMove = GetEdgeEndMove(edge, /*isSource*/false);
      if (targetMove == null)
      {
        targetMove = GetPortMove(edge.TargetPort);
      }
      moveTypes[moveTypes.Length - 1] = targetMove;
      return moveTypes;
    }

    /// <summary>
    /// Returns null both outside a drag and when this end has no registered move.
    /// </summary>
    [CanBeNull]
    private EdgeEndMove GetEdgeEndMove([NotNull] IEdge edge, bool isSource)
    {
      if (edgesToBeMoved==null)
      {
        return null;
      }
      object key = KeyFactory.Create(edge, isSource);
      EdgeEndMove info;

      edgesToBeMoved.TryGetValue(key, out info);
      return info;
    }

    /// <summary>
    /// Resolves how a node moves. A registered entry wins. Otherwise a fixed node that is not
    /// reshaped gets Fixed, and any other node gets NonLinearMove, including every node outside a
    /// drag. Every result other than the registered entry is a new object that is not stored.
    /// </summary>
    [NotNull]
    public virtual NodeMove GetNodeMove([NotNull] INode node)
    {
      if (nodesToBeMoved==null)
      {
        return new NodeMove(node, PortMovementModes.NonLinearMove);
      }

      NodeMove info;
      if (nodesToBeMoved.TryGetValue(node, out info))
      {
        return info;
      }
      if (fixedNodes.Contains(node) && !reshapedNodes.Contains(node))
      {
        return new NodeMove(node, PortMovementModes.Fixed);
      }
      return new NodeMove(node, PortMovementModes.NonLinearMove);
    }

    /// <summary>
    /// Resolves a port's movement in priority order. The port's own registration comes first. After
    /// that: Fixed when the owner is not a node, the owner's registered move type, NonLinearMove
    /// for a reshaped owner, and Fixed for a fixed owner. Anything left gets LinearMove, which
    /// covers ports on ancestors of moved nodes.
    /// </summary>
    [NotNull]
    public virtual PortMove GetPortMove([NotNull] IPort port)
    {
      if (portsToBeMoved == null)
      {
        return new PortMove(port, PortMovementModes.NonLinearMove);
      }
      // The count test only skips the dictionary lookup when no port is registered.
      if (portsToBeMoved.Count > 0)
      {
        PortMove info;
        if (portsToBeMoved.TryGetValue(port, out info))
        {
          return info;
        }
      }
      if (!(port.Owner is INode))
      {
        return new PortMove(port, PortMovementModes.Fixed);
      }
      INode owner = (INode) port.Owner;
      NodeMove ownerInfo;
      if (nodesToBeMoved.TryGetValue(owner, out ownerInfo))
      {
        return new PortMove(port, ownerInfo.MoveType);
      }
      if (reshapedNodes.Contains(owner))
      {
        return new PortMove(port, PortMovementModes.NonLinearMove);
      }
      if (fixedNodes.Contains(owner))
      {
        return new PortMove(port, PortMovementModes.Fixed);
      }
      return new PortMove(port, PortMovementModes.LinearMove);
    }

    /// <summary>
    /// Every edge of the graph is offered to its IItemHandler, not only edges between fixed nodes;
    /// which lines it adds is up to that handler.
    /// </summary>
    protected virtual void OnCollectEdgeSnapLines([NotNull] FixedSnapLineInputMode args)
    {
      if (graph == null)
      {
        return;
      }
      foreach (IEdge edge in graph.Edges)
      {
        IItemHandler handler = edge.Get<IItemHandler>();
        if (handler != null)
        {
          handler.ProcessItem(this, args, edge);
        }
      }
    }

    /// <summary>
    /// Only fixed nodes whose layout meets the viewport contribute lines.
    /// </summary>
    protected virtual void OnCollectNodeSnapLines(FixedSnapLineInputMode args)
    {
      foreach (INode node in fixedNodes)
      {
        if (!IsLayoutInViewport(node))
        {
          continue;
        }
        IItemHandler handler = node.Get<IItemHandler>();
        if (handler != null)
        {
          handler.ProcessItem(this, args, node);
        }
      }
    }

    /// <summary>
    /// Adds to result every graph node that is not moving. Left out are moved nodes whose type is
    /// not Fixed, their ancestors when the graph provides an IHierarchy, and every node in
    /// excludedNodes. Moved nodes registered as Fixed, or not contained in the graph, do not
    /// exclude their ancestors. Example: dragging child C of group G inside group H excludes C, G
    /// and H.
    /// </summary>
    private void CollectFixedNodes(IEnumerable<INode> excludedNodes, ICollection<INode> result)
    {
      if (graph == null)
      {
        return;
      }
      IGraph currentGraph = graph;
      var nonFixedNodes = new System.Collections.Generic.HashSet<INode>();
      IHierarchy<INode> hierarchy = currentGraph.Get<IHierarchy<INode>>();
      if (hierarchy != null)
      {
        foreach (KeyValuePair<INode, NodeMove> nodeInfo in nodesToBeMoved)
        {
          if (nodeInfo.Value.MoveType == PortMovementModes.Fixed || !currentGraph.Contains(nodeInfo.Value.Node))
          {
            continue;
          }
          INode parent = hierarchy.GetParent(nodeInfo.Value.Node);
          // Add returns false once an ancestor is already recorded, and the climb stops there,
          // because that ancestor's own ancestors were added when it was first reached.
          while (parent != null && nonFixedNodes.Add(parent))
          {
            parent = hierarchy.GetParent(parent);
          }
        }
      }
      foreach (KeyValuePair<INode, NodeMove> nodeInfo in nodesToBeMoved)
      {
        if (nodeInfo.Value.MoveType != PortMovementModes.Fixed)
        {
          nonFixedNodes.Add(nodeInfo.Value.Node);
        }
      }
      nonFixedNodes.UnionWith(excludedNodes);
      foreach (INode node in currentGraph.Nodes)
      {
        if (!nonFixedNodes.Contains(node))
        {
          result.Add(node);
        }
      }
    }

    /// <summary>
    /// Port lines come from two sources. One is ports on fixed nodes that have no registration of
    /// their own. The other is registered ports whose move type is exactly Fixed, whatever their
    /// owner.
    /// </summary>
    protected virtual void OnCollectPortSnapLines(FixedSnapLineInputMode args)
    {
      foreach (INode node in fixedNodes)
      {
        foreach (IPort port in node.Ports)
        {
          if (portsToBeMoved.ContainsKey(port))
          {
            continue;
          }
          IItemHandler handler = port.Get<IItemHandler>();
          if (handler != null)
          {
            handler.ProcessItem(this, args, port);
          }
        }
      }
      foreach (KeyValuePair<IPort, PortMove> info in portsToBeMoved)
      {
        if (info.Value.MoveType != PortMovementModes.Fixed)
        {
          continue;
        }
        IPort port = info.Key;
        IItemHandler handler = port.Get<IItemHandler>();
        if (handler != null)
        {
          handler.ProcessItem(this, args, port);
        }
      }
    }

    /// <summary>
    /// Inserts snap lines for pairs of fixed nodes 
    /// in the neighborhood of the current viewport.
    /// </summary>
    protected virtual void OnCollectNodePairSnapLines()
    {
      // When all three pair-line kinds are off there is nothing to do. Otherwise both sweeps run
      // and each callback checks the individual flags.
      if (!CollectNodePairCenterSnapLines &&
          !CollectNodePairSnapLines &&
          !CollectNodePairSegmentSnapLines)
      {
        return;
      }

      RectD viewPortRect = canvasControl.Viewport;
      // The first sweep runs along x, pairs nodes that face each other left and right, and yields
      // vertical lines. The second pairs nodes stacked top and bottom and yields horizontal lines.
      CollectNodePairs(fixedNodes, viewPortRect, true, new NodePairSnapCallback(AddVerticalNodePairSnapLines));
      CollectNodePairs(fixedNodes, viewPortRect, false, new NodePairSnapCallback(AddHorizontalNodePairSnapLines));
    }

    /// <summary>
    /// Uses the viewport at the time of the call; what FinishInitialization collected is not
    /// updated if the view changes during the drag.
    /// </summary>
    private bool IsLayoutInViewport(INode node)
    {
      var viewPort = (IRectangle) canvasControl.Viewport;
      return RectD.FromRectangle(node.Layout).Intersects(RectD.FromRectangle(viewPort));
    }

    /// <summary>
    /// Tests the segment between two points against the current viewport.
    /// </summary>
    internal bool IntersectsViewport(PointD l0, PointD l1)
    {
      var viewPort = (IRectangle) canvasControl.Viewport;
      return RectD.FromRectangle(viewPort).IntersectsSegment(l0, l1);
    }

    /// <summary>
    /// Sweep-line pass that reports each pair of nodes that can see each other along the sweep axis
    /// with no node in between. With vertical true, the sweep runs along x and the active set is
    /// ordered by y; otherwise the roles swap. Only nodes meeting the viewport take part. Each
    /// active entry says which finished node is nearest behind the sweep line for the interval up
    /// to the next entry.
    /// </summary>
    private static void CollectNodePairs(
      ICollection<INode> nodes, RectD viewportRect, bool vertical, NodePairSnapCallback func)
    {
      var sweepList = new List<SweepEvent>();
      foreach (INode node in nodes)
      {
        IRectangle r = node.Layout;
        if (!viewportRect.Intersects(RectD.FromRectangle(r)))
        {
          continue;
        }
        double start, end, min, max;
        if (vertical)
        {
          start = r.X;
          end = start + r.Width;
          min = r.Y;
          max = min + r.Height;
        }
        else
        {
          start = r.Y;
          end = start + r.Height;
          min = r.X;
          max = min + r.Width;
        }
        // Each node yields a start event and an end event. At equal positions end events sort
        // first, so a node ending exactly where another starts is already in the active set, and
        // that touching pair is reported.
        sweepList.Add(new SweepEvent(start, node, true, min, max));
        sweepList.Add(new SweepEvent(end, node, false, min, max));
      }
      sweepList.Sort();

      // The sentinels at double.MinValue and double.MaxValue, with no node, ensure every lookup
      // has a neighbour on each side, and they mark uncovered space.
      var activeRectangles = new RedBlackTree<SweepEntry>();
      activeRectangles.Add(new SweepEntry(double.MinValue, null));
      activeRectangles.Add(new SweepEntry(double.MaxValue, null));

      foreach (SweepEvent e in sweepList)
      {
        var lowerEntry = new SweepEntry(e.MinExtent, e.Node);
        RedBlackTree<SweepEntry>.TreeNode lowerNode = activeRectangles.FindLower(lowerEntry);
        RedBlackTree<SweepEntry>.TreeNode current = lowerNode;
        // Example with vertical true: A spans x 0..50, y 0..40 and B spans x 100..150, y 20..60.
        // After A ends, the set is {Min: null, 0: A, 40: null, Max: null}. B's start walks from
        // entry 0 while coordinates stay below 60. It reports (B, A) over y max(20, 0) = 20 to
        // min(60, 40) = 40, then passes the null entry at 40.
        if (e.IsStart)
        {
          // report the nodes that are visible from the new rectangle
          while (current != null && current.GetValue().Coordinate < e.MaxExtent)
          {
            SweepEntry entry = current.GetValue();
            if (entry.Node != null)
            {
              // The reported interval is the overlap of the new node's extent with the interval
              // owned by the entry, which ends at the next entry's coordinate.
              double min = Math.Max(e.MinExtent, entry.Coordinate);
              double max = Math.Min(e.MaxExtent, current.Successor().GetValue().Coordinate);
              func(e.Node, entry.Node, vertical, min, max);
            }
            current = current.Successor();
          }
        }
        else
        {
          // the ended rectangle now covers its extent in the active set
          RedBlackTree<SweepEntry>.TreeNode upperNode = activeRectangles.FindLower(new SweepEntry(e.MaxExtent, e.Node));
          // Remembers which node owns the space just beyond MaxExtent, so that ownership resumes
          // after the ended node's interval.
          INode upperOwner = upperNode.GetValue().Node;
          // The ended node takes over from MinExtent. When both bounds fall in the same interval,
          // the end entry must follow the start entry that was just inserted, hence the
          // reassignment.
          RedBlackTree<SweepEntry>.TreeNode inserted = activeRectangles.InsertAfter(lowerNode, lowerEntry);
          if (lowerNode == upperNode)
          {
            upperNode = inserted;
          }
          RedBlackTree<SweepEntry>.TreeNode insertedEnd =
            activeRectangles.InsertAfter(upperNode, new SweepEntry(e.MaxExtent, upperOwner));
          // Entries strictly between the new start and end entries are now hidden behind the ended
          // node. They are removed, so later nodes no longer see them.
          if (inserted.Successor() != insertedEnd)
          {
            activeRectangles.RemoveRange(inserted.Successor(), insertedEnd.Predecessor());
          }
        }
      }
    }

    /// <summary>
    /// Adds the width and height of each fixed node in the viewport to the size buckets.
    /// </summary>
    protected virtual void CollectFixedNodeBounds()
    {
      foreach (INode node in fixedNodes)
      {
        if (!IsLayoutInViewport(node))
        {
          continue;
        }
        RectD bounds = RectangleExtensions.ToRectD(node.Layout);
        AddWidthSnapBounds(bounds);
        AddHeightSnapBounds(bounds);
      }
    }

    public virtual void AddHeightSnapBounds(RectD rect)
    {
      AddBounds(rect, rect.Height, heightBuckets);
    }

    public virtual void AddWidthSnapBounds(RectD rect)
    {
      AddBounds(rect, rect.Width, widthBuckets);
    }

    /// <summary>
    /// Takes maxSize before minSize and passes them on to TryGetSnap as min, then max.
    /// </summary>
    public virtual bool TryGetWidthSnap(double size, double maxSize, double minSize, out double resultingSize,
                                        [NotNull] out IEnumerable<RectD> rects)
    {
      return TryGetSnap(widthBuckets, size, minSize, maxSize, out resultingSize, out rects);
    }

    public virtual bool TryGetHeightSnap(double size, double maxSize, double minSize, out double resultingSize,
                                         [NotNull] out IEnumerable<RectD> rects)
    {
      return TryGetSnap(heightBuckets, size, minSize, maxSize, out resultingSize, out rects);
    }

    /// <summary>
    /// Finds the stored size nearest to size within [minSize, maxSize]; no snap distance applies
    /// here, and ties go to the smaller size. On success, resultingSize is that size and rects
    /// holds the bounds of the nodes with it. Otherwise size comes back unchanged with an empty
    /// sequence. Example: with sizes 40, 60 and 100, size 55 picks 60 (5 away) over 40 (15 away);
    /// with maxSize 58, 60 is out of range and 40 is chosen.
    /// </summary>
    private bool TryGetSnap(RedBlackTree<CoordinateBucket> buckets, double size, double minSize, double maxSize,
                            out double resultingSize, [NotNull] out IEnumerable<RectD> rects)
    {
      RedBlackTree<CoordinateBucket>.TreeNode lower = buckets.FindLower(new CoordinateBucket(size));
      // When no bucket lies below, the first bucket becomes the upper candidate.
      RedBlackTree<CoordinateBucket>.TreeNode upper = lower != null ? lower.Successor() : buckets.GetFirst();

      double lowerDistance;
      if (lower != null && lower.GetValue().Coordinate >= minSize)
      {
        lowerDistance = size - lower.GetValue().Coordinate;
      }
      else
      {
        lowerDistance = double.PositiveInfinity;
        lower = null;
      }

      double upperDistance;
      if (upper != null && upper.GetValue().Coordinate <= maxSize)
      {
        upperDistance = upper.GetValue().Coordinate - size;
      }
      else
      {
        upperDistance = double.PositiveInfinity;
        upper = null;
      }

      CoordinateBucket best;
      if (upperDistance < lowerDistance)
      {
        best = upper != null ? upper.GetValue() : null;
      }
      else
      {
        best = lower != null ? lower.GetValue() : null;
      }

      if (best != null)
      {
        resultingSize = best.Coordinate;
        rects = best.Bounds;
        return true;
      }
      resultingSize = size;
      rects = EmptyEnumerable<RectD>.Instance;
      return false;
    }

    /// <summary>
    /// Adds rect to the bucket for its exact size, creating that bucket in sorted position if it is
    /// missing. Equal sizes share one bucket, so a snap can report every node that has that size.
    /// </summary>
    private void AddBounds(RectD rect, double size, RedBlackTree<CoordinateBucket> buckets)
    {
      var bucket = new CoordinateBucket(size);
      RedBlackTree<CoordinateBucket>.TreeNode lower = buckets.FindLower(bucket);
      if (lower != null)
      {
        if (lower.Successor() != null && lower.Successor().GetValue().Coordinate == size)
        {
          bucket = lower.Successor().GetValue();
        }
        else
        {
          buckets.InsertAfter(lower, bucket);
        }
      }
      else if (buckets.Size() != 0)
      {
        CoordinateBucket first = buckets.GetFirst().GetValue();
        if (first.Coordinate != size)
        {
          buckets.InsertBefore(buckets.GetFirst(), bucket);
        }
        else
        {
          bucket = first;
        }
      }
      else
      {
        buckets.Add(bucket);
      }
      bucket.Bounds.Add(rect);
    }

    /// <summary>
    /// Shortens snap lines so that each ends at the nearest fixed node on either side of its
    /// anchor. Node sides and line end points become sweep events. The vertical sweep gets node
    /// left and right sides plus the ends of horizontal lines, and the horizontal sweep gets the
    /// reverse. The HashSet merges lines held by more than one store, so each line is cropped once.
    /// </summary>
    private void CropFixedSnapLines(
      [NotNull] ICollection<SnapLine> nodeLines,
      [NotNull] ICollection<SnapLine> segmentLines,
      [NotNull] ICollection<SnapLine> portLines)
    {
      // With no lines there is nothing to crop, and the sweeps are skipped.
      if (nodeLines.Count == 0 && segmentLines.Count == 0 && portLines.Count == 0)
      {
        return;
      }
      var vert = new List<SweepEvent>();
      var hori = new List<SweepEvent>();
      foreach (INode node in fixedNodes)
      {
        IRectangle l0 = node.Layout;
        if (IsLayoutInViewport(node))
        {
          vert.Add(new SegmentSweepEvent(l0.X, l0.Y, l0.Y + l0.Height, true));
          vert.Add(new SegmentSweepEvent(l0.X + l0.Width, l0.Y, l0.Y + l0.Height, false));
          hori.Add(new SegmentSweepEvent(l0.Y, l0.X, l0.X + l0.Width, true));
          hori.Add(new SegmentSweepEvent(l0.Y + l0.Height, l0.X, l0.X + l0.Width, false));
        }
      }
      var snapLines = new System.Collections.Generic.HashSet<SnapLine>();
      snapLines.UnionWith(nodeLines);
      snapLines.UnionWith(segmentLines);
      snapLines.UnionWith(portLines);
      AddSnapLineEvents(vert, hori, snapLines);
      CropSweepSnapLines(vert);
      CropSweepSnapLines(hori);
    }

    /// <summary>
    /// Processes events in order of position, keeping active the lines whose start has passed and
    /// whose end has not. A node side crossing an active line crops it. A leading side beyond the
    /// line's anchor sets To and retires the line. A trailing side before the anchor sets From, and
    /// later such sides overwrite earlier ones. Example: a line anchored at x 100, crossed by a
    /// trailing side at 40 and a leading side at 160, ends with From 40 and To 160.
    /// </summary>
    private void CropSweepSnapLines(List<SweepEvent> sweepEvents)
    {
      sweepEvents.Sort();
      var activeLines = new RedBlackTree<SnapLineSweepEvent>(new SweepEventComparer());
      foreach (SweepEvent sweepEvent in sweepEvents)
      {
        var segment = sweepEvent as SegmentSweepEvent;
        if (segment != null)
        {
          // Probe events carry no line; SweepEventComparer reads only their Start, which here is
          // one end of the node side's extent.
          var lowerBound = new SnapLineSweepEvent(null, 0d, segment.From, 0d, null);
          var upperBound = new SnapLineSweepEvent(null, 0d, segment.To, 0d, null);
          if (activeLines.Size() == 0)
          {
            continue;
          }
          // The walk runs from the first active line after the lower probe up to, but not
          // including, the tree node found for the upper probe.
          RedBlackTree<SnapLineSweepEvent>.TreeNode last = activeLines.FindHigher(upperBound);
          RedBlackTree<SnapLineSweepEvent>.TreeNode current = activeLines.FindLower(lowerBound);
          current = current == null ? activeLines.GetFirst() : current.Successor();
          while (current != last)
          {
            SnapLineSweepEvent lineEvent = current.GetValue();
            // The successor is taken before the current line can be removed, so the removal does
            // not break the walk.
            current = current.Successor();
            if (segment.IsStartSegment)
            {
              if (segment.Position > lineEvent.End)
              {
                lineEvent.SnapLine.To = segment.Position;
                activeLines.Remove(lineEvent.Node2);
                lineEvent.Node2 = null;
              }
            }
            else if (segment.Position < lineEvent.End)
            {
              lineEvent.SnapLine.From = segment.Position;
            }
          }
        }
        else
        {
          var lineEvent = (SnapLineSweepEvent) sweepEvent;
          // A start event, which has no partner, enters the active set and keeps its tree node for
          // later removal. An end event removes its partner, unless a leading side has already
          // retired it.
          if (lineEvent.Partner == null)
          {
            lineEvent.Node2 = activeLines.Add(lineEvent);
          }
          else if (lineEvent.Partner.Node2 != null)
          {
            activeLines.Remove(lineEvent.Partner.Node2);
            lineEvent.Partner.Node2 = null;
          }
        }
      }
    }

    /// <summary>
    /// Horizontal lines go into the vertical sweep and vertical lines into the horizontal one. Each
    /// line yields a start event at From and an end event at To that is linked to the start. Start
    /// holds the perpendicular coordinate that keys the active tree, and End holds the anchor
    /// coordinate that crops are measured against.
    /// </summary>
    private void AddSnapLineEvents(ICollection<SweepEvent> vertical, ICollection<SweepEvent> horizontal, System.Collections.Generic.HashSet<SnapLine> lines)
    {
      foreach (SnapLine sLine in lines)
      {
        PointD p = sLine.Coordinates;
        if (sLine.Orientation == Orientation2.Horizontal)
        {
          var start = new SnapLineSweepEvent(sLine, sLine.From, p.Y, p.X, null);
          vertical.Add(start);
          vertical.Add(new SnapLineSweepEvent(sLine, sLine.To, p.Y, p.X, start));
        }
        else
        {
          var start = new SnapLineSweepEvent(sLine, sLine.From, p.X, p.Y, null);
          horizontal.Add(start);
          horizontal.Add(new SnapLineSweepEvent(sLine, sLine.To, p.X, p.Y, start));
        }
      }
    }

    /// <summary>
    /// Live views of the stores' collections, including any cropping done in FinishInitialization.
    /// </summary>
    public IEnumerable<SnapLine> FixedNodeSnapLines
    {
      get { return fixedNodeSnapLines.SnapLines; }
    }

    public IEnumerable<SnapLine> FixedSegmentSnapLines
    {
      get { return fixedSegmentSnapLines.SnapLines; }
    }

    public IEnumerable<SnapLine> FixedPortSnapLines
    {
      get { return fixedPortSnapLines.SnapLines; }
    }

    public IEnumerable<SnapLine> AdditionalSnapLines
    {
      get { return additionalSnapLines.SnapLines; }
    }

    /// <summary>
    /// Zero outside a drag.
    /// </summary>
    internal int NodesToBeMovedCount
    {
      get
      {
        if (nodesToBeMoved == null)
        {
          return 0;
        }
        return nodesToBeMoved.Count;
      }
    }

    /// <summary>
    /// Delegates to the store: the result holds lines whose alignment shares a bit with snapTypes
    /// and that fall within area.
    /// </summary>
    [NotNull]
    public IEnumerable<SnapLine> GetFixedNodeSnapLines(Orientation2 orientation, Alignment snapTypes, RectD area)
    {
      return fixedNodeSnapLines.GetSnapLines(orientation, snapTypes, area);
    }

    [NotNull]
    public IEnumerable<SnapLine> GetFixedSegmentSnapLines(Orientation2 orientation, Alignment snapTypes, RectD area)
    {
      return fixedSegmentSnapLines.GetSnapLines(orientation, snapTypes, area);
    }

    [NotNull]
    public IEnumerable<SnapLine> GetFixedPortSnapLines(Orientation2 orientation, Alignment snapTypes, RectD area)
    {
      return fixedPortSnapLines.GetSnapLines(orientation, snapTypes, area);
    }

    [NotNull]
    public IEnumerable<SnapLine> GetAdditionalSnapLines(Orientation2 orientation, Alignment snapTypes, RectD area)
    {
      return additionalSnapLines.GetSnapLines(orientation, snapTypes, area);
    }

    /// <summary>
    /// Keeps the pair only when its segment was classified as axis-aligned, since IsVerticalFixed
    /// returns that orthogonal flag. Ignored outside a drag.
    /// </summary>
    public virtual void AddSegmentPair(MoveAnchor segStart, MoveAnchor segEnd)
    {
      if (segmentPairs != null)
      {
        var pair = new SegmentPairSnapper(segStart, segEnd);
        if (pair.IsVerticalFixed)
        {
          segmentPairs.Add(pair);
        }
      }
    }

    /// <summary>
    /// Looks at the candidate deltas on either side of the current drag delta on one axis. It adds
    /// every candidate that shares the nearest delta, provided that delta is within snap distance.
    /// Example: delta.X 12, candidate deltas 10 and 15, snap distance 5. The distances are -2 and
    /// 3, so the lower is nearer, and the candidates at 10 are added with offset -2.
    /// </summary>
    private void SnapToCandidates(RedBlackTree<SnapCandidate> candidates, SnapSearchEventArgs args, bool horizontal)
    {
      if (candidates == null || candidates.Size() == 0)
      {
        return;
      }
      double snapDistance = args.SnapDistance;
      double delta = horizontal ? args.Delta.X : args.Delta.Y;

      // The probe's delta places the search; FindLower returns the neighbouring candidate on the
      // lower side.
      RedBlackTree<SnapCandidate>.TreeNode lower = candidates.FindLower(
        new SnapCandidate((IPoint) new PointD(0d, 0d), Orientation2.Horizontal, Alignment.None, null,
                          new PointD(0d, 0d), null, 0d, delta));
      RedBlackTree<SnapCandidate>.TreeNode upper = lower != null ? lower.Successor() : candidates.GetFirst();

      // A missing neighbour gets an infinite distance, so it can never be chosen.
      double lowerValue = lower != null ? lower.GetValue().GetDelta() : double.PositiveInfinity;
      double upperValue = upper != null ? upper.GetValue().GetDelta() : double.PositiveInfinity;
      double lowerDistance = lowerValue - delta;
      double upperDistance = upperValue - delta;

      SnapCandidate best;
      // When both neighbours are in range, the closer one wins and ties go to the lower one.
      if (Math.Abs(lowerDistance) < snapDistance)
      {
        best = Math.Abs(upperDistance) < Math.Abs(lowerDistance) ? upper.GetValue() : lower.GetValue();
      }
      else if (Math.Abs(upperDistance) < snapDistance)
      {
        best = upper.GetValue();
      }
      else
      {
        best = null;
      }
      if (best == null)
      {
        return;
      }

      // Several candidates can share the best delta. Both walks add all of them, starting from the
      // upper and lower neighbours.
      while (upper != null && upper.GetValue().GetDelta() == best.GetDelta())
      {
        AddCandidateSnapResult(args, upper.GetValue(), delta, horizontal);
        upper = upper.Successor();
      }
      while (lower != null && lower.GetValue().GetDelta() == best.GetDelta())
      {
        AddCandidateSnapResult(args, lower.GetValue(), delta, horizontal);
        lower = lower.Predecessor();
      }
    }

    /// <summary>
    /// The snapped location keeps the candidate point on the other axis and takes the candidate's
    /// coordinate on the snapping axis. The offset is the candidate's delta minus the current
    /// delta.
    /// </summary>
    private static void AddCandidateSnapResult(SnapSearchEventArgs args, SnapCandidate candidate, double delta, bool horizontal)
    {
      PointD location = PointExtensions.ToPointD(candidate.Point);
      if (horizontal)
      {
        location.X = candidate.Coordinates.X;
      }
      else
      {
        location.Y = candidate.Coordinates.Y;
      }
      args.AddSnapResult(new SnapLineSnapResult(candidate.Weight, candidate.GetDelta() - delta, candidate.Tag,
                                                candidate, location, candidate.Point));
    }

    /// <summary>
    /// Child input modes get a context that exposes this controller and hides grid snappers.
    /// </summary>
    public override IInputModeContext Chain(IInputModeContext context)
    {
      return new ContextWrapper(this, base.Chain(context));
    }

    /// <summary>
    /// Callback for the vertical sweep, where max - min is the y overlap of the two nodes and must
    /// reach 10. The lines span both nodes in y plus SnapLineExtension at each end and sit at the
    /// middle of the overlap. Example: c1 at x 100..150, y 20..60 and c2 at x 0..50, y 0..40 take
    /// the second branch. The centre line is at x 75, y 30, spanning -40..100. Equal-spacing lines
    /// fall at x 200 (Left, beside c1) and -50 (Right, beside c2).
    /// </summary>
    private void AddVerticalNodePairSnapLines(INode c1, INode c2, bool vertical, double min, double max)
    {
      if (max - min < DEFAULT_GRID_SNAP_DISTANCE)
      {
        return;
      }
      IRectangle layout = c1.Layout;
      var x0 = layout.X;
      var x1 = x0 + layout.Width;
      var centerX = (x0 + x1) * 0.5d;

      IRectangle layout2 = c2.Layout;
      var x2 = layout2.X;
      var x3 = x2 + layout2.Width;

      min = Math.Min(layout.Y, layout2.Y);
      max = Math.Max(layout.Y + layout.Height, layout2.Y + layout2.Height);
      min -= SnapLineExtension;
      max += SnapLineExtension;

      var yb0 = Math.Max(layout.Y, layout2.Y);
      var yb1 = Math.Min(layout.Y + layout.Height, layout2.Y + layout2.Height);

      // The keys tie each equal-spacing line to the node it extends from. nodeOrder orders the
      // pair by y, then x, so the pair gets the same key whichever node the sweep reports first.
      object key0 = KeyFactory.Create(c1, vertical);
      object key1 = KeyFactory.Create(c2, vertical);

      object nodeOrder;
      var diff = c1.Layout.Y - c2.Layout.Y;
      if (diff == 0)
      {
        diff = c1.Layout.X - c2.Layout.X;
      }
      if (diff < 0)
      {
        nodeOrder = KeyFactory.Create(c1, c2, vertical);
      }
      else
      {
        nodeOrder = KeyFactory.Create(c2, c1, vertical);
      }
      double y = (yb0 + yb1)*0.5d;

      // The two branches cover c1 left of c2 and c2 left of c1; nodes that overlap in x get no
      // lines. The weights passed are 1 for the centre line, 0.5 for equal spacing, 0.1 for centre
      // spacing and 0.25 for the centre between centres.
      if (x1 < x2)
      {
        SnapLine segment = new TwoNodeSnapLine(c1, c2,
                                               Orientation2.Vertical, Alignment.Center,
                                               SnapLine.SnapLineCenterBetweenBoundsKey,
                                               new PointD((x1 + x2) * 0.5d, y),
                                               min, max, nodeOrder, 1d);
        // The centre line can go to both stores as one shared object, so cropping it once affects
        // both.
        if (CollectNodePairSegmentSnapLines)
        {
          fixedSegmentSnapLines.AddSnapLine(segment);
        }
        if (CollectNodePairSnapLines)
        {
          fixedNodeSnapLines.AddSnapLine(segment);
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Vertical, Alignment.Left,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x3 + (x2 - x1), y),
                                                             min, max, key1, 0.5d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Vertical, Alignment.Right,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x0 - (x2 - x1), y),
                                                             min, max, key0, 0.5d));
        }

        // Centre-spacing lines mirror one node's centre across the other's. For centres 25 and 125
        // they lie at 225 and -75, and the centre-between-centres line lies at 75.
        if (CollectNodePairCenterSnapLines)
        {
          var centerX2 = (x2 + x3) * 0.5d;
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(centerX2 + centerX2 - centerX, y),
                                                             min, max, key1, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(centerX - (centerX2-centerX), y),
                                                             min, max, key0, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineCenterBetweenCentersKey,
                                                             new PointD((centerX + centerX2) * 0.5d, y),
                                                             min, max, nodeOrder, 0.25d));
        }
      }
      else if (x3 < x0)
      {
        SnapLine segment = new TwoNodeSnapLine(c2, c1,
                                               Orientation2.Vertical, Alignment.Center,
                                               SnapLine.SnapLineCenterBetweenBoundsKey,
                                               new PointD((x3 + x0) * 0.5d, y),
                                               min, max, nodeOrder, 1d);
        if (CollectNodePairSegmentSnapLines)
        {
          fixedSegmentSnapLines.AddSnapLine(segment);
        }
        if (CollectNodePairSnapLines)
        {
          fixedNodeSnapLines.AddSnapLine(segment);
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Vertical, Alignment.Left,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x1 + (x0 - x3), y),
                                                             min, max, key0, 0.5d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Vertical, Alignment.Right,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x2 - (x0 - x3), y),
                                                             min, max, key1, 0.5d));
        }

        if (CollectNodePairCenterSnapLines)
        {
          var centerX2 = (x2 + x3) * 0.5d;
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(centerX + centerX - centerX2, y),
                                                             min, max, key0, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(centerX2 - (centerX - centerX2), y),
                                                             min, max, key1, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Vertical, Alignment.Center,
                                                             SnapLine.SnapLineCenterBetweenCentersKey,
                                                             new PointD((centerX + centerX2) * 0.5d, y),
                                                             min, max, nodeOrder, 0.25d));
        }
      }
    }

    /// <summary>
    /// Mirror of the vertical callback with the axes swapped. The nodes must overlap in x by at
    /// least 10, the lines are horizontal at the middle of the x overlap, and nodeOrder sorts by x,
    /// then y. Example: c1 at y 0..40 and c2 at y 100..140, both at x 0..50, give a centre line at
    /// y 70 and equal-spacing lines at y 200 (Top) and -60 (Bottom).
    /// </summary>
    private void AddHorizontalNodePairSnapLines(INode c1, INode c2, bool vertical, double min, double max)
    {
      if (max - min < DEFAULT_GRID_SNAP_DISTANCE)
      {
        return;
      }
      IRectangle layout = c1.Layout;
      var y1 = layout.Y;
      var y2 = y1 + layout.Height;
      var centerY = (y1 + y2)*0.5d;

      IRectangle layout2 = c2.Layout;
      var y3 = layout2.Y;
      var y4 = y3 + layout2.Height;

      min = Math.Min(layout.X, layout2.X);
      max = Math.Max(layout.X + layout.Width, layout2.X + layout2.Width);
      min -= SnapLineExtension;
      max += SnapLineExtension;

      var xb0 = Math.Max(layout.X, layout2.X);
      var xb1 = Math.Min(layout.X + layout.Width, layout2.X + layout2.Width);

      object key0 = KeyFactory.Create(c1, vertical);
      object key1 = KeyFactory.Create(c2, vertical);

      object nodeOrder;
      var diff = c1.Layout.X - c2.Layout.X;
      if (diff == 0)
      {
        diff = c1.Layout.Y - c2.Layout.Y;
      }
      if (diff < 0)
      {
        nodeOrder = KeyFactory.Create(c1, c2, vertical);
      }
      else
      {
        nodeOrder = KeyFactory.Create(c2, c1, vertical);
      }
      double x = (xb0 + xb1)*0.5d;

      if (y2 < y3)
      {
        SnapLine segmentLine = new TwoNodeSnapLine(c1, c2,
                                                   Orientation2.Horizontal, Alignment.Center,
                                                   SnapLine.SnapLineCenterBetweenBoundsKey,
                                                   new PointD(x, (y2 + y3) * 0.5d),
                                                   min, max, nodeOrder, 1d);
        if (CollectNodePairSegmentSnapLines)
        {
          fixedSegmentSnapLines.AddSnapLine(segmentLine);
        }

        if (CollectNodePairSnapLines)
        {
          fixedNodeSnapLines.AddSnapLine(segmentLine);
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Horizontal, Alignment.Top,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x, y4 + (y3 - y2)),
                                                             min, max, key1, 0.5d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Horizontal, Alignment.Bottom,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x, y1 - (y3 - y2)),
                                                             min, max, key0, 0.5d));
        }

        if (CollectNodePairCenterSnapLines)
        {
          var centerY2 = (y3 + y4) * 0.5d;
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(x, centerY2 + centerY2 - centerY),
                                                             min, max, key1, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(x, centerY - (centerY2 - centerY)),
                                                             min, max, key0, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c1, c2,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineCenterBetweenCentersKey,
                                                             new PointD(x, (centerY + centerY2) * 0.5d),
                                                             min, max, nodeOrder, 0.25d));
        }
      }
      else if (y4 < y1)
      {
        SnapLine segmentSnapLine = new TwoNodeSnapLine(c2, c1,
                                                       Orientation2.Horizontal, Alignment.Center,
                                                       SnapLine.SnapLineCenterBetweenBoundsKey,
                                                       new PointD(x, (y4 + y1) * 0.5d),
                                                       min, max, nodeOrder, 1d);
        if (CollectNodePairSegmentSnapLines)
        {
          fixedSegmentSnapLines.AddSnapLine(segmentSnapLine);
        }

        if (CollectNodePairSnapLines)
        {
          fixedNodeSnapLines.AddSnapLine(segmentSnapLine);
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Horizontal, Alignment.Top,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x, y2 + (y1 - y4)),
                                                             min, max, key0, 0.5d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Horizontal, Alignment.Bottom,
                                                             SnapLine.SnapLineEqualDistanceBetweenBoundsKey,
                                                             new PointD(x, y3 - (y1 - y4)),
                                                             min, max, key1, 0.5d));
        }

        if (CollectNodePairCenterSnapLines)
        {
          var centerY2 = (y3 + y4) * 0.5d;
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(x, centerY + centerY - centerY2),
                                                             min, max, key0, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineEqualDistanceBetweenCentersKey,
                                                             new PointD(x, centerY2 - (centerY - centerY2)),
                                                             min, max, key1, 0.1d));
          fixedNodeSnapLines.AddSnapLine(new TwoNodeSnapLine(c2, c1,
                                                             Orientation2.Horizontal, Alignment.Center,
                                                             SnapLine.SnapLineCenterBetweenCentersKey,
                                                             new PointD(x, (centerY + centerY2) * 0.5d),
                                                             min, max, nodeOrder, 0.25d));
        }
      }
    }

    /// <summary>
    /// Binds an edge, its IEdgeSnapHandler and its anchor path, and forwards the three drag phases
    /// to the handler, passing the same path each time.
    /// </summary>
    private sealed class EdgeSnapContext
    {
      private readonly MoveAnchor[] path;
      private readonly IEdgeSnapHandler handler;
      private readonly IEdge edge;

      public EdgeSnapContext(MoveAnchor[] path, IEdgeSnapHandler handler, IEdge edge)
      {
        this.path = path;
        this.handler = handler;
        this.edge = edge;
      }

      public void Initialize(SnapController controller)
      {
        handler.InitializeSnapping(controller, path, edge);
      }

      public void Snap(SnapController controller, SnapSearchEventArgs args)
      {
        handler.HandleDragging(controller, args, path, edge);
      }

      public void Finish(SnapController controller)
      {
        handler.FinishSnapping(controller, edge);
      }
    }

    /// <summary>
    /// Active-set entry for CollectNodePairs: from Coordinate up to the next entry, the
    /// perpendicular space belongs to Node, or is uncovered when Node is null. Comparison uses the
    /// coordinate only.
    /// </summary>
    private sealed class SweepEntry : IComparable<SweepEntry>
    {
      public readonly double Coordinate;
      public readonly INode Node;

      public SweepEntry(double coordinate, INode node)
      {
        Coordinate = coordinate;
        Node = node;
      }

      public int CompareTo(SweepEntry o)
      {
        var v = Coordinate - o.Coordinate;
        if (v > 0)
        {
          return 1;
        }
        if (v < 0)
        {
          return -1;
        }
        return 0;
      }

      public override string ToString()
      {
        return "SweepEntry{" +
               "coordinate=" + Coordinate +
               ", node=" + Node +
               '}';
      }
    }

    /// <summary>
    /// Event for the node-pair and crop sweeps, ordered by Position; at equal positions, events
    /// with IsStart false come first. The crop subclasses use the protected constructor, which
    /// leaves IsStart false, so their ties compare equal.
    /// </summary>
    private class SweepEvent : IComparable<SweepEvent>
    {
      public readonly double Position;
      public readonly INode Node;
      public readonly bool IsStart;
      public readonly double MinExtent;
      public readonly double MaxExtent;

      public SweepEvent(double position, INode node, bool isStart, double minExtent, double maxExtent)
        : this(position)
      {
        Node = node;
        IsStart = isStart;
        MinExtent = minExtent;
        MaxExtent = maxExtent;
      }

      protected SweepEvent(double position)
      {
        Position = position;
      }

      public int CompareTo(SweepEvent obj)
      {
        var v = Position - obj.Position;
        if (v == 0)
        {
          if (IsStart == obj.IsStart)
          {
            return 0;
          }
          if (IsStart)
          {
            return 1;
          }
          return -1;
        }
        if (v > 0)
        {
          return 1;
        }
        return -1;
      }
    }

    /// <summary>
    /// A node side in the crop sweep. Position is its coordinate along the sweep, From and To are
    /// its extent across it, and IsStartSegment marks the leading side.
    /// </summary>
    private sealed class SegmentSweepEvent : SweepEvent
    {
      internal readonly double From;
      internal readonly bool IsStartSegment;
      internal readonly double To;

      public SegmentSweepEvent(double position, double from, double to, bool isStartSegment) : base(position)
      {
        From = from;
        To = to;
        IsStartSegment = isStartSegment;
      }
    }

    /// <summary>
    /// End point of a snap line in the crop sweep. Start is the line's perpendicular coordinate and
    /// End is its anchor along the sweep. Partner links an end event to its start, and Node2 holds
    /// the start's tree node while the line is active.
    /// </summary>
    private sealed class SnapLineSweepEvent : SweepEvent
    {
      internal readonly SnapLine SnapLine;
      internal readonly double Start;
      internal readonly double End;
      internal readonly SnapLineSweepEvent Partner;
      internal RedBlackTree<SnapLineSweepEvent>.TreeNode Node2;

      public SnapLineSweepEvent(SnapLine snapLine, double position, double start, double end, SnapLineSweepEvent partner)
        : base(position)
      {
        SnapLine = snapLine;
        Start = start;
        End = end;
        Partner = partner;
      }
    }

    /// <summary>
    /// Groups rectangles that have the same width or height; comparison uses the size only.
    /// </summary>
    private sealed class CoordinateBucket : IComparable<CoordinateBucket>
    {
      internal readonly double Coordinate;
      internal readonly List<RectD> Bounds = new List<RectD>();

      public CoordinateBucket(double coordinate)
      {
        Coordinate = coordinate;
      }

      public int CompareTo(CoordinateBucket other)
      {
        var v = Coordinate - other.Coordinate;
        if (v > 0)
        {
          return 1;
        }
        if (v < 0)
        {
          return -1;
        }
        return 0;
      }
    }

    /// <summary>
    /// Orders active crop lines by their perpendicular coordinate, which is the same field the
    /// node-side probes set.
    /// </summary>
    private class SweepEventComparer : IComparer<SnapLineSweepEvent>
    {
      public int Compare(SnapLineSweepEvent x, SnapLineSweepEvent y)
      {
        var v = x.Start - y.Start;
        if (v > 0)
        {
          return 1;
        }
        if (v < 0)
        {
          return -1;
        }
        return 0;
      }
    }

    /// <summary>
    /// Holds the snap lines of one kind and answers range queries by orientation and alignment
    /// mask. Lines go into a flat list, and the first query after a change rebuilds 2 × 32 buckets.
    /// Row 0 holds horizontal lines and row 1 vertical ones, each sorted by its coordinate.
    /// </summary>
    internal sealed class SnapLineStore
    {
      private readonly List<SnapLine>[,] buckets = new List<SnapLine>[2, 32];
      private ICollection<SnapLine> snapLines;
      private bool sorted;

      internal SnapLineStore()
      {
        Reset();
      }

      public ICollection<SnapLine> SnapLines
      {
        get { return snapLines; }
      }

      public void Reset()
      {
        snapLines = new List<SnapLine>();
        sorted = false;
        ClearBuckets();
      }

      private void ClearBuckets()
      {
        // GetUpperBound gives the last index, so the loops replace all 2 × 32 lists.
        int orientationBound = buckets.GetUpperBound(0);
        int typeBound = buckets.GetUpperBound(1);
        for (int i = 0; i <= orientationBound; i++)
        {
          for (int j = 0; j <= typeBound; j++)
          {
            buckets[i, j] = new List<SnapLine>();
          }
        }
      }

      /// <summary>
      /// A line goes into every bucket whose index shares at least one bit with its SnapType, so
      /// the bucket for a mask holds every line matching any of its bits. Example: SnapType 5 lands
      /// in buckets 1, 3, 4, 5, 6, 7 and every higher index with bit 1 or bit 4 set; bucket 0 stays
      /// empty.
      /// </summary>
      private void AddToBuckets(SnapLine snapLine)
      {
        int orientationIndex = snapLine.Orientation == Orientation2.Horizontal ? 0 : 1;
        for (int type = 1; type < 32; type++)
        {
          if (((int) snapLine.SnapType & type) != 0)
          {
            buckets[orientationIndex, type].Add(snapLine);
          }
        }
      }

      /// <summary>
      /// Sorting horizontal buckets by Y and vertical buckets by X lets SnapLineEnumerable
      /// binary-search for the start of a range.
      /// </summary>
      private void Rebuild(IEnumerable<SnapLine> lines)
      {
        ClearBuckets();
        foreach (SnapLine snapLine in lines)
        {
          AddToBuckets(snapLine);
        }
        int typeBound = buckets.GetUpperBound(1);
        for (int type = 0; type <= typeBound; type++)
        {
          buckets[0, type].Sort(ByYComparer.Instance);
          buckets[1, type].Sort(ByXComparer.Instance);
        }
        sorted = true;
      }

      /// <summary>
      /// Returns lines of the given orientation whose alignment matches snapTypes and that fall
      /// within area; Alignment.None yields nothing. The result is lazy and reads the bucket only
      /// when enumerated.
      /// </summary>
      public IEnumerable<SnapLine> GetSnapLines(Orientation2 orientation, Alignment snapTypes, RectD area)
      {
        if (snapTypes == Alignment.None)
        {
          return EmptyEnumerable<SnapLine>.Instance;
        }
        if (!sorted && snapLines != null)
        {
          Rebuild(snapLines);
        }
        int orientationIndex = orientation == Orientation2.Horizontal ? 0 : 1;
        int typeIndex = (int) snapTypes;
        // The bound check uses GetUpperBound, which is 31, so masks 1 to 31 are looked up
        // here.
        if (typeIndex < 0 || typeIndex > buckets.GetUpperBound(1) || buckets[orientationIndex, typeIndex].Count <= 0)
        {
          return EmptyEnumerable<SnapLine>.Instance;
        }
        return new SnapLineEnumerable(area, orientation, buckets[orientationIndex, typeIndex]);
      }

      /// <summary>
      /// Clears the sorted flag so the next query rebuilds the buckets; lines added straight to the
      /// SnapLines collection do not clear it.
      /// </summary>
      public void AddSnapLine(SnapLine snapLine)
      {
        sorted = false;
        snapLines.Add(snapLine);
      }

      internal sealed class ByYComparer : IComparer<SnapLine>
      {
        internal static readonly ByYComparer Instance = new ByYComparer();

        public int Compare(SnapLine x, SnapLine y)
        {
          var v = x.Coordinates.Y - y.Coordinates.Y;
          if (v > 0)
          {
            return 1;
          }
          if (v < 0)
          {
            return -1;
          }
          return 0;
        }
      }

      internal sealed class ByXComparer : IComparer<SnapLine>
      {
        internal static readonly ByXComparer Instance = new ByXComparer();

        public int Compare(SnapLine x, SnapLine y)
        {
          var v = x.Coordinates.X - y.Coordinates.X;
          if (v > 0)
          {
            return 1;
          }
          if (v < 0)
          {
            return -1;
          }
          return 0;
        }
      }

      /// <summary>
      /// Lazy, filtered view of one sorted bucket.
      /// </summary>
      private class SnapLineEnumerable : IEnumerable<SnapLine>
      {
        private readonly RectD area;
        private readonly Orientation2 orientation;
        private readonly List<SnapLine> lines;

        public SnapLineEnumerable(RectD area, Orientation2 orientation, List<SnapLine> lines)
        {
          this.area = area;
          this.orientation = orientation;
          this.lines = lines;
        }

        /// <summary>
        /// For horizontal lines, area's y range selects by coordinate and area's x range must
        /// overlap the line's From..To; vertical lines swap the roles. A binary search finds the
        /// first line at or above the minimum, and the scan stops at the first line beyond the
        /// maximum. Lines whose extent misses area are skipped. Example: for area y 90..110,
        /// horizontal lines at y 80, 95 and 120 yield only the line at 95, and only if its extent
        /// meets area's x range.
        /// </summary>
        public IEnumerator<SnapLine> GetEnumerator()
        {
          double minCoordinate, maxCoordinate;
          if (orientation != Orientation2.Horizontal)
          {
            minCoordinate = area.X;
            maxCoordinate = area.MaxX;
          }
          else
          {
            minCoordinate = area.Y;
            maxCoordinate = area.MaxY;
          }
          // The comparer reads only the probe's coordinate on the sorted axis.
          var probe = new SnapLine(orientation, Alignment.Top, (ResourceKey) null,
                                   new PointD(minCoordinate, minCoordinate), minCoordinate, maxCoordinate, null, 0d);
          IComparer<SnapLine> comparer = orientation == Orientation2.Horizontal
                                           ? (IComparer<SnapLine>) ByYComparer.Instance
                                           : ByXComparer.Instance;
          int index = lines.BinarySearch(probe, comparer);
          // A negative result is the complement of the insertion point, which is the first line
          // above the probe.
          if (index < 0)
          {
            index = ~index;
          }
          // Of several lines at the start coordinate the search may find any one, so the scan
          // steps back to the first of them.
          while (index > 0 && comparer.Compare(lines[index - 1], probe) == 0)
          {
            index--;
          }
          while (index < lines.Count)
          {
            SnapLine line = lines[index];
            index++;
            if (orientation != Orientation2.Horizontal)
            {
              // Sorted order lets the scan stop at the first line past the range.
              if (line.Coordinates.X > maxCoordinate)
              {
                yield break;
              }
              if (line.From > area.MaxY || line.To < area.Y)
              {
                continue;
              }
            }
            else
            {
              if (line.Coordinates.Y > maxCoordinate)
              {
                yield break;
              }
              if (line.From > area.MaxX || line.To < area.X)
              {
                continue;
              }
            }
            yield return line;
          }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
          return GetEnumerator();
        }
      }
    }

    /// <summary>
    /// An anchor pair that forms one edge segment, classified once from the original positions as
    /// vertical, horizontal or neither. Only axis-aligned segments snap to lines or to the grid.
    /// </summary>
    internal sealed class SegmentPairSnapper
    {
      private readonly bool isVertical;
      private readonly bool isOrthogonal;
      private readonly MoveAnchor start;
      private readonly MoveAnchor end;

      /// <summary>
      /// Equal x makes the segment vertical, equal y makes it horizontal, and anything else is
      /// diagonal. When the anchors coincide, the fixed flags decide. Differing IsVerticallyFixed
      /// gives vertical; otherwise differing IsHorizontallyFixed gives horizontal; otherwise the
      /// segment is diagonal.
      /// </summary>
      public SegmentPairSnapper(MoveAnchor start, MoveAnchor end)
      {
        double dx = start.OriginalLocation.X - end.OriginalLocation.X;
        double dy = start.OriginalLocation.Y - end.OriginalLocation.Y;
        if (dx == 0 && dy == 0)
        {
          if (start.IsVerticallyFixed != end.IsVerticallyFixed)
          {
            isVertical = true;
            isOrthogonal = true;
          }
          else if (start.IsHorizontallyFixed == end.IsHorizontallyFixed)
          {
            isOrthogonal = false;
            isVertical = true;
          }
          else
          {
            isVertical = false;
            isOrthogonal = true;
          }
        }
        else if (dx == 0)
        {
          isVertical = true;
          isOrthogonal = true;
        }
        else if (dy == 0)
        {
          isVertical = false;
          isOrthogonal = true;
        }
        else
        {
          isOrthogonal = false;
          isVertical = true;
        }
        this.start = start;
        this.end = end;
      }

      /// <summary>
      /// Reports isOrthogonal; AddSegmentPair uses it to drop diagonal segments.
      /// </summary>
      internal bool IsVerticalFixed
      {
        get { return isOrthogonal; }
      }

      internal bool IsHorizontalFixed
      {
        get { return isVertical; }
      }

      /// <summary>
      /// Snaps the segment across its direction to parallel lines in the store. For a horizontal
      /// segment, the search band is y ± snapDistance over the segment's x span after the drag. A
      /// line matches when it is within that distance and its extent overlaps the span. The result,
      /// at half the line's weight, puts the segment's midpoint on the line. Example: a segment at
      /// y 100 over x 20..80, snap distance 5, and a line at y 103 over 0..50 give offset 3 at (50,
      /// 103).
      /// </summary>
      public void SnapToLines(SnapSearchEventArgs args, SnapLineStore store)
      {
        if (!isOrthogonal)
        {
          return;
        }
        double snapDistance = args.SnapDistance;
        double dx = args.Delta.X;
        double dy = args.Delta.Y;
        if (!isVertical)
        {
          double y = start.ComputeVerticalLocation(dy);
          double minX = Math.Min(start.ComputeHorizontalLocation(dx), end.ComputeHorizontalLocation(dx));
          double maxX = Math.Max(start.ComputeHorizontalLocation(dx), end.ComputeHorizontalLocation(dx));
          IEnumerable<SnapLine> lines = store.GetSnapLines(Orientation2.Horizontal, Alignment.Horizontal,
                                                           new RectD(minX, y - snapDistance, maxX - minX, snapDistance * 2d));
          double centerX = (start.ComputeHorizontalLocation(dx) + end.ComputeHorizontalLocation(dx)) / 2d;
          foreach (SnapLine line in lines)
          {
            double lineY = line.Coordinates.Y;
            double delta = lineY - y;
            // The overlap test uses the line's From..To, which cropping may have shortened.
            if (Math.Abs(delta) < snapDistance && minX < line.To && maxX > line.From)
            {
              args.AddSnapResult(new SnapLineSnapResult(0.5 * line.Weight, delta, line.Tag, line,
                                                        new PointD(centerX, lineY), this));
            }
          }
        }
        else
        {
          double x = start.ComputeHorizontalLocation(dx);
          double minY = Math.Min(start.ComputeVerticalLocation(dy), end.ComputeVerticalLocation(dy));
          double maxY = Math.Max(start.ComputeVerticalLocation(dy), end.ComputeVerticalLocation(dy));
          IEnumerable<SnapLine> lines = store.GetSnapLines(Orientation2.Vertical, Alignment.Vertical,
                                                           new RectD(x - snapDistance, minY, snapDistance * 2d, maxY - minY));
          double centerY = (start.ComputeVerticalLocation(dy) + end.ComputeVerticalLocation(dy)) / 2d;
          foreach (SnapLine line in lines)
          {
            double lineX = line.Coordinates.X;
            double delta = lineX - x;
            if (Math.Abs(delta) < snapDistance && minY < line.To && maxY > line.From)
            {
              args.AddSnapResult(new SnapLineSnapResult(0.5 * line.Weight, delta, line.Tag, line,
                                                        new PointD(lineX, centerY), this));
            }
          }
        }
      }

      /// <summary>
      /// Snaps an axis-aligned segment to the nearest grid line across its direction, using the
      /// owning edge found through a bend or edge-end anchor; it returns null when there is none.
      /// The midpoint goes through SnapToGrid, and the offset is center as read back after that
      /// call minus the unsnapped midpoint.
      /// </summary>
      public SnapResult CreateBendSnap(IInputModeContext context, IGridSnapper<IBend> snapper, PointD delta,
                                       double gridSnapDistance, GridStyles gridStyles)
      {
        if (!isOrthogonal)
        {
          return null;
        }
        // A bend anchor takes precedence; edge-end anchors are tried only when neither anchor is a
        // bend.
        IEdge edge = null;
        if (start is BendMoveDrag)
        {
          edge = ((BendMoveDrag) start).Bend.Owner;
        }
        else if (end is BendMoveDrag)
        {
          edge = ((BendMoveDrag) end).Bend.Owner;
        }
        if (edge == null)
        {
          if (start is EdgeEndMove)
          {
            edge = ((EdgeEndMove) start).Edge;
          }
          else if (end is EdgeEndMove)
          {
            edge = ((EdgeEndMove) end).Edge;
          }
          if (edge == null)
          {
            return null;
          }
        }

        PointD startLocation = start.ComputeLocation(delta);
        PointD endLocation = end.ComputeLocation(delta);
        Point center = new Point(((startLocation + endLocation) / 2d).X, ((startLocation + endLocation) / 2d).Y);
        IBend location = new OwnedLocation(edge, (IPoint) ((startLocation + endLocation) / 2d));
        if (!snapper.SnapToGrid(context, location, center, SnapPolicy.ToNearest, SnapPolicy.ToNearest))
        {
          return null;
        }
        PointD snapDelta = PointExtensions.ToPointD(center) - PointExtensions.ToPointD(location.Location);
        // For a vertical segment only the x offset counts, and only when the grid has vertical
        // lines; horizontal segments use y and horizontal lines.
        if (isVertical)
        {
          if ((gridStyles & GridStyles.VerticalLines) == GridStyles.VerticalLines && Math.Abs(snapDelta.X) < gridSnapDistance)
          {
            double minY = Math.Min(startLocation.Y, endLocation.Y);
            // The line spans the segment rounded outward to grid lines. Example: with origin y 0,
            // grid width 20 and a segment from y 35 to y 75, floor(1.75) and ceil(3.75) give 20
            // and 80.
            double gridMinY = Math.Floor((minY - snapper.GridOrigin.Y) / snapper.VerticalGridWidth) * snapper.VerticalGridWidth + snapper.GridOrigin.Y;
            double maxY = Math.Max(startLocation.Y, endLocation.Y);
            double gridMaxY = Math.Ceiling((maxY - snapper.GridOrigin.Y) / snapper.VerticalGridWidth) * snapper.VerticalGridWidth + snapper.GridOrigin.Y;
            var line = new SnapLine(Orientation2.Vertical, Alignment.Center, SnapLine.SnapLineFixedLineKey,
                                    new PointD(center.X, (gridMinY + gridMaxY) / 2d), gridMinY, gridMaxY, this, 500d);
            // Grid results carry weight 1000 and their lines weight 500, against 10 for orthogonal
            // results.
            return new SnapLineSnapResult(1000d, snapDelta.X, line, line,
                                          new PointD(center.X, (startLocation.Y + endLocation.Y) / 2d), this);
          }
          return null;
        }
        if ((gridStyles & GridStyles.HorizontalLines) == GridStyles.HorizontalLines && Math.Abs(snapDelta.Y) < gridSnapDistance)
        {
          double minX = Math.Min(startLocation.X, endLocation.X);
          double gridMinX = Math.Floor((minX - snapper.GridOrigin.X) / snapper.HorizontalGridWidth) * snapper.HorizontalGridWidth + snapper.GridOrigin.X;
          double maxX = Math.Max(startLocation.X, endLocation.X);
          double gridMaxX = Math.Ceiling((maxX - snapper.GridOrigin.X) / snapper.HorizontalGridWidth) * snapper.HorizontalGridWidth + snapper.GridOrigin.X;
          var line = new SnapLine(Orientation2.Horizontal, Alignment.Center, SnapLine.SnapLineFixedLineKey,
                                  new PointD((gridMinX + gridMaxX) / 2d, center.Y), gridMinX, gridMaxX, this, 500d);
          return new SnapLineSnapResult(1000d, snapDelta.Y, line, line,
                                        new PointD((startLocation.X + endLocation.X) / 2d, center.Y), this);
        }
        return null;
      }
    }

    /// <summary>
    /// Context passed to child input modes. Looking up SnapController yields this controller, and
    /// the listed grid snapper types yield null, so children find no grid snapper through this
    /// context. All other lookups go to the inner context.
    /// </summary>
    private sealed class ContextWrapper : IInputModeContext
    {
      private readonly SnapController controller;
      private readonly IInputModeContext inner;

      public ContextWrapper(SnapController controller, IInputModeContext inner)
      {
        this.controller = controller;
        this.inner = inner;
      }

      public object Lookup(Type type)
      {
        if (type == typeof(SnapController))
        {
          return controller;
        }
        if (type == typeof(IGridSnapper<INode>)
            || type == typeof(IGridSnapper<IBend>)
            || type == typeof(IGridSnapper<ILabel>)
            || type == typeof(IGridSnapper<IPort>)
            || type == typeof(IGridSnapper<IModelItem>)
            || type == typeof(IGridSnapper<ILabelOwner>))
        {
          return null;
        }
        return inner.Lookup(type);
      }

      public CanvasControl CanvasControl
      {
        get { return inner.CanvasControl; }
      }

      public IInputMode ParentInputMode
      {
        get { return inner.ParentInputMode; }
      }
    }

    /// <summary>
    /// Signature of the node-pair callbacks: the two nodes, the sweep direction and the overlap
    /// interval across it.
    /// </summary>
    private delegate void NodePairSnapCallback(INode first, INode second, bool vertical, double min, double max);
  }
}
