using zaldaNia.jalsaTro.Algorithms;
using Edge = zaldaNia.jalsaTro.Algorithms.Edge;
using INode = zaldaNia.jalsaTro.Algorithms.Node;
using Point2D = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;

namespace zaldaNia.jalsaTro.Layout {
/// <summary>
/// This class replaces the bends of edges by dummy nodes before the core layouter
/// is invoked and turns the dummy nodes back into bends afterwards.
/// <p>
/// Each dummy node gets the port size as width and height and is centered at the
/// location of the bend it replaces.
/// </p>
/// <p>
/// Data attached to the original edges (port constraints, edge groups and selection)
/// can be passed on to the edge segments; see <see cref="AdoptPortConstraints"/>,
/// <see cref="AdoptEdgeGroups"/> and <see cref="AdoptSelection"/>.
/// </p>
/// </summary>
public class BendConverter : IDelegatingLayouter
{
  private ILayouter coreLayouter;
  private double portSize;
  internal object selectedEdgesKey;
  private IDataMapReader sourcePortConstraints, targetPortConstraints, targetGroupIds, sourceGroupIds, selectedEdges;
  private zaldaNia.jalsaTro.Util.INodeMap segmentToEdge, edgeToDummyNodes;
  private bool adoptSelection, adoptPortConstraints, adoptEdgeGroups;

  /// <summary>
  /// The data provider key used to mark the edges whose bends are converted.
  /// </summary>
  public static readonly object ScopeDpKey = "y.layout.BendConverter#SCOPE_DPKEY";

  /// Creates a new BendConverter instance using a port size of 1.
  public BendConverter() : this(1) {}

  /// Creates a new BendConverter instance for specified port size.
  public BendConverter(double size) {
   // A size of zero is allowed and produces point-sized dummy nodes.
   if(size < 0) throw new System.ArgumentException("Size must be non-negative");
   portSize = size;
   adoptSelection = true;
   adoptPortConstraints = true;
   adoptEdgeGroups = true;
   selectedEdgesKey = LayoutDataKeys.SelectedEdgesDpKey;
  }

  /**
   * Checks if this stage can be performed.
   * @param graph the layout graph
   * @return true if there is no core layouter or the core layouter accepts the graph,
   * false otherwise
   */
  public virtual bool AcceptsGraph(LayoutGraph graph) {
   return coreLayouter == null || coreLayouter.AcceptsGraph(graph);
  }

  /**
   * Converts the bends, invokes the core layouter and restores the bends.
   * @param graph the layout graph
   */
  public virtual void ApplyLayout(LayoutGraph graph) {
   // Without a core layouter the graph is left untouched and no conversion is done.
   if (coreLayouter != null) {
    /* do preprocessing first */
    ReplaceBendsWithDummyNodes(graph);
    coreLayouter.ApplyLayout(graph);
    /* restore the bends */
    RestoreBends(graph);
   }
  }

  /**
   * Performs the preprocessing.
   */
  protected virtual void ReplaceBendsWithDummyNodes(LayoutGraph graph) {
   /* create data providers */
   edgeToDummyNodes = new dg();
   segmentToEdge = new dg();
   // When a scope provider exists, only edges marked true in it are converted.
   IDataMapReader scope = graph.jhnrddgjtljrbas(ScopeDpKey);
   IEdgeCursor ec = graph.qetabofqmmnpr();

   for (; ec.IsValid; ec.Next()) {
    Edge e = ec.Edge;
    /* check if the edge is inside the scope if any scope is specified*/
    if (scope != null && !scope.GetBool(e)) continue;

    IEdgeLayout patha = graph.sahfrgpdbngso(e);
    // Edges without bends are kept as they are, and no dummy list is recorded for them.
    if (patha.PointCount() <= 0) continue;

    rejiofas list = new rejiofas();
    edgeToDummyNodes.Put(e, list);

    INode n = e.Source;
    
    for (int i = 0; i < patha.PointCount(); i++) {
     /* create a dummy node for the bend */
     Point2D p = patha.GetPoint(i);
     // Each bend becomes a square dummy node of side portSize, centred on the bend. For example,
     // portSize 1 at bend (10,20) gives a node at (9.5,19.5).
     INode neu = graph.tpeofjrqdn();
     INodeLayout li = graph.kmdcffqhjgkpg(neu);
     list.Add(neu);
     li.ngffehq(portSize, portSize);
     li.pbqnkeekajm(p.a - portSize * 0.5 , p.b - portSize * 0.5);

     /* create the segment */
     Edge ne = graph.CreateEdge(n, neu);
     /* associate it with the original edge */
     segmentToEdge.Put(ne, e);
     
     // The segments form a chain from source to dummy 1, then to each next dummy, then to the
     // target. RestoreBends depends on this by following in-edges and out-edges along the chain.
     n = neu;
    }
    
    Edge ne2 = graph.CreateEdge(n, e.Target);
    segmentToEdge.Put(ne2, e);
    
    IEdgeLayout neu2 = graph.sahfrgpdbngso(ne2);
    // The end segments inherit the original port offsets, so the core layouter sees the same
    // attachment points.
    neu2.TargetPoint = patha.TargetPoint;

    Edge first = list.FirstNode().FirstInEdge;
    IEdgeLayout ne3 = graph.sahfrgpdbngso(first);
    ne3.SourcePoint = patha.SourcePoint;
    
    OnBendsConverted(graph, e, list);
    // The original edge is hidden rather than removed, so RestoreBends can reinsert the same edge
    // object.
    graph.ihpc(e);
   }

   // The original providers are kept in fields before being replaced. RestoreBends puts them back
   // afterwards.
   sourcePortConstraints = graph.jhnrddgjtljrbas(PortAndGroupDataKeys.SourcePortConstraintDpKey);
   /* attach new data to the segments */
   if (sourcePortConstraints != null && AdoptPortConstraints) {
       IDataMapReader spc1 = new SourcePortConstraintProvider(this);
       graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.SourcePortConstraintDpKey, spc1);
   }

   targetPortConstraints = graph.jhnrddgjtljrbas(PortAndGroupDataKeys.TargetPortConstraintDpKey);
   if(targetPortConstraints != null && AdoptPortConstraints) {
       IDataMapReader tpc1 = new TargetPortConstraintProvider(this);
       graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.TargetPortConstraintDpKey, tpc1);
   }
   
   /* associate the segments with the edge groups of their original edge */
   sourceGroupIds = graph.jhnrddgjtljrbas(PortAndGroupDataKeys.SourceGroupIdDpKey);
   if (sourceGroupIds != null && AdoptEdgeGroups) {
       IDataMapReader rs = new SourceGroupIdProvider(this);
       graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.SourceGroupIdDpKey, rs);
   }
    
   targetGroupIds = graph.jhnrddgjtljrbas(PortAndGroupDataKeys.TargetGroupIdDpKey);
   if (targetGroupIds != null && AdoptEdgeGroups) {
       IDataMapReader mg1 = new TargetGroupIdProvider(this);
       graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.TargetGroupIdDpKey, mg1);
   }

   object selectionKey = SelectedEdgesDpKey;
   selectedEdges = graph.jhnrddgjtljrbas(selectionKey);
   if(selectedEdges != null && AdoptSelection) {
       IDataMapReader hg2 = new SelectedEdgesProvider(this);
       graph.dfkdnmlkqegqlma(SelectedEdgesDpKey, hg2);
   }
  }

  /**
   * Postprocessing.
   */
  protected virtual void RestoreBends(LayoutGraph graph) {
   /* re-create the bends */
   zaldaNia.jalsaTro.Util.IIterator cur = edgeToDummyNodes.mgejtfrn().soshdlmf();
   while (cur.HasNext) {
    zaldaNia.jalsaTro.Util.IMapEntry entry = (zaldaNia.jalsaTro.Util.IMapEntry) cur.Next();
    
    Edge e = (Edge) entry.Key;
    /* reinsert the original edge */
    graph.spkrag(e);
    IEdgeLayout edge = graph.sahfrgpdbngso(entry.Key);
    rejiofas dn = (rejiofas) entry.Value;

    /* collect the bends from the segments and the dummy nodes */
    PointPath e1 = new PointPath();
    INode firstDummy = dn.FirstNode();
    INode lastDummy = dn.LastNode();
    Edge segment = firstDummy.FirstInEdge;
    Point2D targetPoint = graph.sahfrgpdbngso(lastDummy.namgsalcjlat).TargetPoint;
    Point2D sourcePoint = graph.sahfrgpdbngso(firstDummy.FirstInEdge).SourcePoint;
    // The bend list is rebuilt as the first segment's bends, then each dummy's centre followed by
    // the bends of its outgoing segment. The original source and target points are applied last.
    e1.idfpaf(graph.jllpdeeereaf(segment));
    
    for(INodeCursor ncur = dn.Nodes(); ncur.IsValid; ncur.Next()) {
     INode dummy = ncur.Node;
     INodeLayout dgc = graph.kmdcffqhjgkpg(dummy);
     e1.Add(new Point2D(dgc.X + 0.5 * dgc.Width, dgc.Y + 0.5 * dgc.Height));
     segment = dummy.namgsalcjlat;
     e1.idfpaf(graph.jllpdeeereaf(segment));
     
     // Each dummy is removed once its out-segment has been read, and its segments are removed with
     // it.
     graph.omatgrfkgg(dummy);
    }
    
    edge.SourcePoint = sourcePoint;
    edge.TargetPoint = targetPoint;
    graph.qfmelrfcn(e, e1);
   }
   
   /* reset data providers */
   object selectionKey = SelectedEdgesDpKey;
   // The selection key is read again here, so changing SelectedEdgesDpKey between the two phases
   // would restore under a different key.
   graph.jnmkinoqrjhkagoqtf(selectionKey);
   if(selectedEdges != null) graph.dfkdnmlkqegqlma(selectionKey, selectedEdges);
   selectedEdges = null;
   
   graph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.SourcePortConstraintDpKey);
   if(sourcePortConstraints != null) graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.SourcePortConstraintDpKey, sourcePortConstraints);
   sourcePortConstraints = null;
    
   graph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.TargetPortConstraintDpKey);
   if(targetPortConstraints != null) graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.TargetPortConstraintDpKey, targetPortConstraints);
   targetPortConstraints = null;
   
   graph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.SourceGroupIdDpKey);
   if(sourceGroupIds != null) graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.SourceGroupIdDpKey, sourceGroupIds);
   sourceGroupIds = null;
    
   graph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.TargetGroupIdDpKey);
   if(targetGroupIds != null) graph.dfkdnmlkqegqlma(PortAndGroupDataKeys.TargetGroupIdDpKey, targetGroupIds);
   targetGroupIds = null;
   segmentToEdge = null;
   edgeToDummyNodes = null;
  }

  /** Returns whether the source of the given segment is not a dummy node. */
  private bool HasOriginalSource(Edge e, zaldaNia.jalsaTro.Util.INodeMap segments) {
   return e.Source == ((Edge) segments.Get(e)).Source;
  }

  /** Returns whether the target of the given segment is not a dummy node. */
  private bool HasOriginalTarget(Edge e, zaldaNia.jalsaTro.Util.INodeMap segments) {
   return e.Target == ((Edge) segments.Get(e)).Target;
  }
 
  /**
   * The layouter that is invoked while the bends are replaced by dummy nodes.
   */
  public virtual ILayouter CoreLayouter {
   get { return coreLayouter; }
   set { coreLayouter = value; }
  }

  /**
   * If set to true, the segments get the edge group ids of their original edge.
   */
  public virtual bool AdoptEdgeGroups {
   get { return adoptEdgeGroups; }
   set { adoptEdgeGroups = value; }
  }

  /**
   * If set to true, the segments get the port constraints of their original edge.
   */
  public virtual bool AdoptPortConstraints {
    get {
      return adoptPortConstraints;
    }
    set {
      adoptPortConstraints = value;
    }
  }

  /**
   * If set to true, the segments get the selection state of their original edge.
   */
  public virtual bool AdoptSelection {
   get { return adoptSelection; }
    set {
      adoptSelection = value;
    }
  }

  /** Called after the bends of an edge have been replaced by the given dummy nodes
   * and before the original edge is hidden.
   */
  protected virtual void OnBendsConverted(LayoutGraph graph, Edge e, rejiofas dummyNodes) {}
  
  /**
   * The data provider key used to obtain the selection state of edges.
   */
  public virtual object SelectedEdgesDpKey {
    get {
      return selectedEdgesKey;
    }
    set {
      if(value == null) throw new System.ArgumentException("null");
      selectedEdgesKey = value;
    }
  }

  /** Passes the source port constraint of the original edge to its first segment. */
  private sealed class SourcePortConstraintProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
   private readonly BendConverter owner;
   public SourcePortConstraintProvider(BendConverter owner) {
    this.owner = owner;
   }
   public override object Get(object o) {
    object original = owner.segmentToEdge.Get(o);
    // Edges that are not segments keep their own value.
    if (original == null) return owner.sourcePortConstraints.Get(o);
    // Only the segment that starts at the original source inherits the source constraint. Inner
    // segments get null.
    if (owner.HasOriginalSource((Edge) o, owner.segmentToEdge)) return owner.sourcePortConstraints.Get(original);
    return null;
   }
  }

  /** Passes the target port constraint of the original edge to its last segment. */
  private sealed class TargetPortConstraintProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
   private readonly BendConverter owner;
   public TargetPortConstraintProvider(BendConverter owner) {
    this.owner = owner;
   }
   public override object Get(object o) {
    object original = owner.segmentToEdge.Get(o);
    if (original == null) return owner.targetPortConstraints.Get(o);
    // Only the segment that ends at the original target inherits the target constraint.
    if (owner.HasOriginalTarget((Edge) o, owner.segmentToEdge)) return owner.targetPortConstraints.Get(original);
    return null;
   }
  }

  /** Passes the source group id of the original edge to its first segment. */
  private sealed class SourceGroupIdProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
   private readonly BendConverter owner;
   public SourceGroupIdProvider(BendConverter owner) {
    this.owner = owner;
   }
   public override object Get(object o) {
    object original = owner.segmentToEdge.Get(o);
    if (original == null) return owner.sourceGroupIds.Get(o);
    if (owner.HasOriginalSource((Edge) o, owner.segmentToEdge)) return owner.sourceGroupIds.Get(original);
    return null;
   }
  }

  /** Passes the target group id of the original edge to its last segment. */
  private sealed class TargetGroupIdProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
   private readonly BendConverter owner;
   public TargetGroupIdProvider(BendConverter owner) {
    this.owner = owner;
   }
   public override object Get(object o) {
    object original = owner.segmentToEdge.Get(o);
    if (original == null) return owner.targetGroupIds.Get(o);
    if (owner.HasOriginalTarget((Edge) o, owner.segmentToEdge)) return owner.targetGroupIds.Get(original);
    return null;
   }
  }

  /** Passes the selection state of the original edge to all of its segments. */
  private sealed class SelectedEdgesProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
   private readonly BendConverter owner;
   public SelectedEdgesProvider(BendConverter owner) {
    this.owner = owner;
   }
   public override bool GetBool(object o) {
    object original = owner.segmentToEdge.Get(o);
    if (original == null) return owner.selectedEdges.GetBool(o);
    // Every segment reports the selection state of its original edge.
    return owner.selectedEdges.GetBool(original);
   }
  }
}
}
