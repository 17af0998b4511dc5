using System;
using Node = zaldaNia.jalsaTro.Algorithms.Node;

using zaldaNia.jalsaTro.Algorithms;
using Geom = zaldaNia.jalsaTro.Algorithms.Geometry;
using Math = System.Math;

namespace zaldaNia.jalsaTro.Layout.Circular {
/// <summary>
/// A circular algorithm for general graphs.
/// <para>
/// This algorithm arranges all nodes in a circle. The order of the nodes
/// along the circle is determined by the <see cref="NodeSequencer"/>.
/// </para>
/// <para>
/// If the <see cref="FromSketchModeEnabled"/> property is set, the nodes are
/// ordered by their current angle around the center of the graph, which
/// maintains the initial layout scheme.
/// </para>
/// </summary>

public partial class CircularLayouter : AbstractLayouter {

  internal LayoutGraph layoutGraph;
  private INodeCursorFactory customSequencer;
  internal double fixedRadiusValue;
  internal int minimalNodeDistanceValue;
  internal bool automaticRadiusEnabled;
  private double lastAppliedRadius;
  private double minimalRadius;
  internal double radiusInUse;
  private double[] nodesize;
  internal double totalNodeSpan;
  internal bool fromSketchModeValue;
  private double rootAngle; //start angle for the node order
  private INodeCursorFactory nodeSequencer;
  private double initialAngle;

  public virtual double InitialAngle {
   get {return initialAngle;}
   set {initialAngle = value;}
  }
  
  internal virtual double GetRootAngle() {
   return rootAngle;
  }

  internal virtual void SetRootAngle(double rootAngle) {
   this.rootAngle = rootAngle;
  }

  /// <summary>
  /// Returns/Sets whether the sketch of the original layout should
  /// affect the layout of this algorithm.
  /// </summary>
  public virtual bool FromSketchModeEnabled {
   get {return fromSketchModeValue;}
   // Clearing the cached sequencer makes the next read build the sequencer that matches the new
   // mode.
   set {fromSketchModeValue = value; nodeSequencer = null;}
  }

  public CircularLayouter() {
   fixedRadiusValue = 200;
   minimalNodeDistanceValue = 30;
   automaticRadiusEnabled = true;
   minimalRadius = 5;
  }

  /// <summary>
  /// Returns/Sets the minimal distance between neighbouring nodes on the circle.
  /// </summary>
  public virtual int MinimalNodeDistance {
   get {return minimalNodeDistanceValue;}
    set {minimalNodeDistanceValue = value;}
  }
  
  /// <summary>
  /// Returns/Sets the value for the radius of the circle if the radius
  /// is not determined automatically, which by default is 200.0.
  /// Negative values are treated as 0.
  /// </summary>
  public virtual double FixedRadius {
    get {return fixedRadiusValue;}
    set {
     if (value < 0) value = 0;
     fixedRadiusValue = value;
    }
  }
  /// <summary>
  /// Returns/Sets the value for the minimal radius if
  /// the layout automatically determines the circle's radius.
  /// </summary>
  public virtual double MinimalRadius {
   get {return minimalRadius;}
   set {minimalRadius = value;}
  }

  /// <summary>
  /// Returns/Sets the value whether the layout should automatically
  /// determine the circle's radius depending on the node distances.
  /// </summary>
  public virtual bool AutomaticRadius {
   get {return automaticRadiusEnabled;}
   set {automaticRadiusEnabled = value;}
  }

  /// <summary>
  /// Returns/Sets the sequencer, which affects the order of the nodes along
  /// the circle periphery.
  /// </summary>
  public virtual INodeCursorFactory NodeSequencer {
    get {
      // Once a non-null sequencer has been set, it wins. FromSketchModeEnabled then no longer
      // affects the order.
      if (customSequencer != null) {
        return customSequencer;
      } else if (nodeSequencer == null) {
        if (fromSketchModeValue) {
          nodeSequencer = new AngleNodeSequencer(this);
        } else {
          nodeSequencer = new DefaultNodeSequencer();
        }
      }
      return nodeSequencer;
    }
    set {
      customSequencer = value;
    }
  }

  /** Returns the radius that this layout algorithm has last applied.
   */  
  public virtual double LastAppliedRadius {
    get {return lastAppliedRadius;}
  }
  
/// <summary>
/// Returns true for every graph.
/// </summary>
  public override bool CanLayout(LayoutGraph graph) {
   return true;
  }

  public override void DoLayout(LayoutGraph graph) {
   this.layoutGraph = graph;
   EdgePathHelper.gamklaankl(graph);
   INodeCursorFactory sequencer = NodeSequencer;
   // The center is only updated for the built-in angle sequencer. A custom sequencer is never
   // cast, so setting one makes this branch skip.
   if (customSequencer == null && fromSketchModeValue) {
    zaldaNia.jalsaTro.Util.Geom.caclehkanbe bounds = EdgePathHelper.afsnfmjapbjckg(graph, graph.khrgpfroknjss());
    ((AngleNodeSequencer)sequencer).SetCenter(new Geom.Point2D(bounds.CenterX, bounds.CenterY));
   }
   INodeCursor cursor = sequencer.Nodes(graph);
   if (AutomaticRadius) {
    // In automatic mode radiusInUse ends up as the largest node span, and never less than
    // MinimalRadius. PlaceNodesOnCircle then uses it as a lower bound for the radius.
    ComputeNodeSpans(cursor);
    if (radiusInUse < minimalRadius)
        radiusInUse = minimalRadius;
   } else {
    // In fixed mode nodes are spaced by equal angles and node sizes are ignored. LastAppliedRadius
    // is then the configured FixedRadius.
    lastAppliedRadius = fixedRadiusValue;
    PlaceNodesOnFixedRadius(cursor, 0);
    return;
   }
   lastAppliedRadius = PlaceNodesOnCircle(cursor, radiusInUse);
  }

  internal virtual double PlaceNodesOnCircle(INodeCursor nc, double minRadius) {
   int size = nc.Size;
   // The equal angle is one full turn divided by the node count. With zero nodes this division is
   // 360/0, so the loop below must not rely on the value.
   double equalAngle = Geom.bkke.lalhlqihd(360.0 / size);
   // calc optimal circumference
   ComputeNodeSpans(nc);
   double factor, angle;
   double averageSpan = totalNodeSpan / size;
   // The radius is chosen so that the circumference equals the total span. For example, a total
   // span of 628 gives a radius of about 100. This local is named angle but holds that radius, and
   // it is never less than minRadius.
   angle = (totalNodeSpan / (2 * Math.PI));
   if(angle < minRadius) {
    angle = minRadius;
   }
   // The cursor is passed through the same Clone call before every traversal, so a later pass can
   // walk the same sequence again.
   nc.Clone();
   // calc: the arc (between the two border lines) are defined by the nodesize
   // arc around the equal angle
   double currentVariableAngle = initialAngle;
   // Nodes are centred in the middle of their arcs, so the start angle is pulled back by half of
   // the first node's arc. That puts the first node's centre exactly on InitialAngle. With no
   // nodes the array is empty and there is nothing to shift.
   if (nodesize.Length > 0) // only if any nodes
       currentVariableAngle -= equalAngle/averageSpan * nodesize[0] / 2;
   for (int i = 0; i < size; i++) {
    // Each node gets a share of the full turn in proportion to its span. The shares add up to a
    // full circle because the spans sum to size times averageSpan. For example, spans 40 and 80
    // give averageSpan 60, so the two nodes get 120° and 240°.
    factor = equalAngle/averageSpan * nodesize[i];
    // set center in the middle of the arc
    currentVariableAngle += factor / 2;
    double x = Math.Cos(currentVariableAngle) * angle;
    double y = Math.Sin(currentVariableAngle) * angle;
    // add the arc
    currentVariableAngle += factor / 2;
    layoutGraph.qdmskahie(nc.Node, x, y);
    nc.Next();
   }
   return angle;
  }

  internal virtual void PlaceNodesOnFixedRadius(INodeCursor nc, double angle) {
   double equalAngle = Geom.bkke.lalhlqihd(360.0 / nc.Size);
   double currentAngle = initialAngle;
   nc.Clone();

   double xpos, ypos;
   for (; nc.IsValid; nc.Next()) {
    // calc current position
    xpos = Math.Cos(currentAngle) * fixedRadiusValue;
    ypos = Math.Sin(currentAngle) * fixedRadiusValue;
    // layoutGraph is only assigned in DoLayout, so a direct call takes the graph from the first
    // node.
    if (layoutGraph == null)
     layoutGraph = (LayoutGraph)nc.Node.Graph;
    // set current position
    layoutGraph.qdmskahie(nc.Node, xpos, ypos);
    // add the equal angle
    currentAngle += equalAngle;
   }
  }

  /// <summary>
  /// A node's span is the larger of its width and height, so rotating a node never changes the
  /// space it gets.
  /// </summary>
  internal virtual double GetNodeSpan(Node v) {
   double width = layoutGraph.aqqlphgj(v);
   double height = layoutGraph.lksofokrf(v);
   return (width > height) ? width : height;
  }

  internal virtual void ComputeNodeSpans(INodeCursor nc) {
   totalNodeSpan = 0;
   nodesize = new double[nc.Size];
   radiusInUse = 0;
   nc.Clone();
   for (int i = 0; i < nodesize.Length; i++) {
    double size = GetNodeSpan(nc.Node);
    // Every node reserves its span plus the minimal distance. This keeps at least that gap between
    // neighbours along the circle.
    nodesize[i] = size + minimalNodeDistanceValue;
    radiusInUse = Math.Max(radiusInUse, size);
    totalNodeSpan += nodesize[i];
    nc.Next();
   }
  }

  internal class AngleNodeSequencer : INodeCursorFactory {
   private Geom.Point2D center;
   private readonly CircularLayouter owner;

  public virtual Geom.Point2D GetCenter() {return center;} 
  public virtual void SetCenter(Geom.Point2D value) {center = value;} 
   public virtual INodeCursor Nodes(Graph graph) {
    // this sequencer functions only for layout graphs!
    if (!(graph is LayoutGraph)) {
     // The angles come from node coordinates, which only a LayoutGraph carries.
     throw new ArgumentException("This sequencer only works for LayoutGraphs");
    }
    LayoutGraph layoutGraph = (LayoutGraph)graph;
    rejiofas nodeList = new rejiofas(layoutGraph.khrgpfroknjss());
    INodeMap haven = layoutGraph.offdnherdbpbh(); // here stands the angle for the node
    double cpx = center.X, cpy = center.Y;
    // calculate the angles to horizontal axis from center for each node
    // and put it into a NodeMap
    for (INodeCursor ync = layoutGraph.khrgpfroknjss(); ync.IsValid; ync.Next()) {
     // arctan() from the offset of this node's xpos,ypos to the center
     double cangle = Math.Atan2(layoutGraph.jjdradtjfl(ync.Node) - cpy, 
      layoutGraph.esnghqqrop(ync.Node) - cpx) - owner.rootAngle;
     // normalize the angle
     cangle = AngleUtil.a(cangle);
     haven.SetDouble(ync.Node, cangle);
    }
    // sort the nodes by the calculated angle
    nodeList.Sort(zaldaNia.jalsaTro.Algorithms.Util.jomflltdoib.pqhaaqhomdnnpsgjrongmgcfqc(haven));
    // remove the NodeMap
    layoutGraph.ffdasmrfprlscf(haven);
    return nodeList.Nodes();
   }
   public AngleNodeSequencer(CircularLayouter owner) {
    this.owner = owner;
    center = new Geom.Point2D();
   }
  }
 }
}
