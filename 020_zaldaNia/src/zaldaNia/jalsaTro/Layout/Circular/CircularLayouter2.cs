using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Circular
{
  /// <summary>
  ///	Layouter that places all nodes of a graph on a single circle.
  /// </summary>
  public class CircularLayouter2 : LayouterBase
  {
    internal LayoutGraph graph;

    private INodeCursorProvider customSequencer;

    internal double fixedRadius = 200;

    internal int minimalNodeDistance = 30;

    internal bool automaticRadiusEnabled = true;

    private double lastAppliedRadius;

    private double minimalRadius = 5;

    internal double currentRadius;

    private double[] nodeDiameters;

    internal double totalNodeDiameter;

    internal bool fromSketchMode;

    private double rootAngle;


    private INodeCursorProvider defaultSequencer;

    private double initialAngle;

    /// <summary>
    ///	Gets or sets the initial angle.
    /// </summary>
    /// <value>
    ///	The initial angle, i.e. the angle of the first node on the circle
    /// </value>
    public virtual double InitialAngle
    {
      get
      {
        return initialAngle;
      }

      set
      {
        initialAngle = value;
      }
    }

    internal virtual double GetRootAngle()
    {
      return rootAngle;
    }

    internal virtual void SetRootAngle(double rootAngle)
    {
      this.rootAngle = rootAngle;
    }

    /// <summary>
    ///	Gets or sets whether or not the layout should be based on the current node positions.
    /// </summary>
    /// <value>
    ///	<code>true</code>, if the current arrangement of nodes determines the order of the
    ///	nodes on the circle; <code>false</code> otherwise. This property is only considered
    ///	when no specific node sequencer has been set.
    /// </value>
    public virtual bool FromSketchModeEnabled
    {
      get
      {
        return fromSketchMode;
      }

      set
      {
        fromSketchMode = value;
        // Changing the mode invalidates the cached default sequencer, so the next NodeSequencer
        // read builds one that matches the new mode.
        defaultSequencer = null;
      }
    }

    /// <summary>
    ///	Creates a new instance with default settings.
    /// </summary>
    public CircularLayouter2() : base()
    {
      automaticRadiusEnabled = true;
      minimalRadius = 5;
    }

    /// <summary>
    ///	Gets or sets the minimum distance between two nodes on the circle.
    /// </summary>
    /// <value>
    ///	The minimum distance between two nodes on the circle
    /// </value>
    public virtual int MinimalNodeDistance
    {
      get
      {
        return minimalNodeDistance;
      }

      set
      {
        minimalNodeDistance = value;
      }
    }

    /// <summary>
    ///	Gets or sets the radius of the circle that is used if the radius is not chosen automatically.
    /// </summary>
    /// <value>
    ///	The radius of the circle.
    /// </value>
    public virtual double FixedRadius
    {
      get
      {
        return fixedRadius;
      }

      set
      {
        if (value < 0)
        {
          value = 0;
        }

        fixedRadius = value;
      }
    }

    /// <summary>
    ///	Gets or sets the minimal radius of the circle.
    /// </summary>
    /// <value>
    ///	The minimal circle radius.
    /// </value>
    public virtual double MinimalRadius
    {
      get
      {
        return minimalRadius;
      }

      set
      {
        minimalRadius = value;
      }
    }

    /// <summary>
    ///	Gets or sets whether or not a suitable radius is chosen automatically.
    /// </summary>
    /// <value>
    ///	<code>true</code>, if a suitable radius is chosen; <code>false</code>, if the
    ///	fixed radius is used.
    /// </value>
    public virtual bool AutomaticRadius
    {
      get
      {
        return automaticRadiusEnabled;
      }

      set
      {
        automaticRadiusEnabled = value;
      }
    }

    /// <summary>
    ///	Determines the order of the nodes along the circle.
    ///	</summary>
    ///	<remarks>
    ///	If no sequencer has been set, a default one is used that depends on
    ///	<see cref="FromSketchModeEnabled"/>.
    ///	</remarks>
    public virtual INodeCursorProvider NodeSequencer
    {
      get
      {
        // Once a non-null sequencer has been assigned, it wins, and the
        // from-sketch setting is then ignored.
        if (customSequencer != null)
        {
          return customSequencer;
        }

        if (defaultSequencer == null)
        {
          defaultSequencer = fromSketchMode ? (INodeCursorProvider)new CircularLayouter2.RadialNodeSequencer(this) : new DefaultNodeSequencer();
        }

        return defaultSequencer;
      }
      set
      {
        customSequencer = value; 
      }
    }

    /// <summary>
    ///	Gets the radius that was applied by the last layout run.
    /// </summary>
    /// <value>
    ///	The last applied radius
    /// </value>
    public virtual double LastAppliedRadius
    {
      get
      {
        return lastAppliedRadius;
      }
    }

    public override bool CanLayout(LayoutGraph graph)
    {
      return true;
    }

    /// <summary>
    ///	Lays out the specified graph.
    ///	</summary>
    ///	<param name="graph"> the graph to be laid out
    ///	</param>
    public override void DoLayout(LayoutGraph graph)
    {
      this.graph = graph;
      tfbdsorste.seiqaroddn(graph);

      INodeCursorProvider ns = NodeSequencer;

      // The radial sequencer is only in use when no custom sequencer was set and from-sketch mode
      // is on, so only then is the cast safe; its center is set to the center of the current node
      // bounds before it sorts.
      if (customSequencer == null && fromSketchMode)
      {
        RectangleBase nodeBounds;

        nodeBounds = tfbdsorste.aanhmqbbrenssq(graph, graph.oqjttplshogij());
        ((CircularLayouter2.RadialNodeSequencer)ns).SetCenter(new Point2D(nodeBounds.CenterX, nodeBounds.CenterY));
      }

      // The cursor is used for several passes, so each pass calls Reset2 before walking it again.
      INodeCursor nc = ns.Nodes(graph);

      if (AutomaticRadius)
      {
        ComputeNodeDiameters(nc);
        // ComputeNodeDiameters leaves the largest node extent in currentRadius, so the circle is
        // never smaller than the biggest node and never below MinimalRadius.
        if (currentRadius < minimalRadius)
        {
          currentRadius = minimalRadius;
        }

        lastAppliedRadius = ArrangeNodesOnCircle(nc, currentRadius);
        return;
      }

      // With a fixed radius, nodes get equal angular steps whatever their sizes, so large nodes
      // can overlap.
      lastAppliedRadius = fixedRadius;
      PlaceNodesAtFixedRadius(nc, 0);
    }

    /// <summary>
    /// Each node receives an angular share proportional to its diameter, and the shares add up to
    /// the full circle. With 4 nodes of diameters 10, 10, 10 and 30 the average is 15 and the step
    /// is 90 degrees, so the shares are 60, 60, 60 and 180 degrees.
    /// </summary>
    internal virtual double ArrangeNodesOnCircle(INodeCursor nc, double minRadius)
    {
      int size = nc.Size;
      // An empty cursor divides by zero here and gives an infinite step, but the loop below then
      // runs zero times.
      double epsilon = AngleConverter.lfnqhcclr(360d / size);

      ComputeNodeDiameters(nc);
      double averageDiameter = totalNodeDiameter / size;
      // The radius is chosen so that the circumference equals the sum of the diameters. A total of
      // 628 gives a radius of about 100, which is then raised to minRadius if needed.
      double radius = totalNodeDiameter / (2d * Math.PI);

      double alpha;

      if (radius < minRadius)
      {
        radius = minRadius;
      }

      nc.Reset2();
      alpha = initialAngle;
      if (nodeDiameters.Length > 0)
      {
        // Shifting back by half of the first node's share puts the center of the first node
        // exactly at the initial angle.
        alpha -= epsilon / averageDiameter * nodeDiameters[0] / 2;
      }

      for (int k = 0; k < size; ++k)
      {
        // Half the share is added before the node is placed and half after, so every node sits in
        // the middle of its own arc.
        double w = epsilon / averageDiameter * nodeDiameters[k] / 2;
        alpha += w;

        double x = Math.Cos(alpha) * radius;
        double y = Math.Sin(alpha) * radius;
        alpha += w;

        graph.cjpolpqmf(nc.Node, x, y);

        nc.Next();
      }

      return radius;
    }

    internal virtual void PlaceNodesAtFixedRadius(INodeCursor nc, double angle)
    {
      double epsilon = AngleConverter.lfnqhcclr(360d / nc.Size);
      double alpha = initialAngle;

      nc.Reset2();
      while (nc.Ok)
      {
        double x = Math.Cos(alpha) * fixedRadius;
        double y = Math.Sin(alpha) * fixedRadius;

        // Supports calls made outside DoLayout by taking the graph from the first node.
        if (this.graph == null)
        {
          this.graph = (LayoutGraph)nc.Node.Graph;
        }

        this.graph.cjpolpqmf(nc.Node, x, y);

        alpha += epsilon;
        nc.Next();
      }
    }

    /// <summary>
    /// This returns the larger of width and height, the full extent rather than a radius, and that
    /// value is used as the node's diameter on the circle.
    /// </summary>
    internal virtual double GetNodeRadius(Node v)
    {
      double height = graph.gbgmjmil(v);
      double width = graph.mojdeinfh(v);

      if (height > width)
      {
        return height;
      }

      return width;
    }

    internal virtual void ComputeNodeDiameters(INodeCursor nc)
    {
      totalNodeDiameter = 0;
      nodeDiameters = new double[nc.Size];

      currentRadius = 0;
      nc.Reset2();
      for (int k = 0; k < nodeDiameters.Length; ++k)
      {
        double w = GetNodeRadius(nc.Node);

        // Each diameter includes the minimum gap, so neighbours stay at least minimalNodeDistance
        // apart along the circle.
        nodeDiameters[k] = w + minimalNodeDistance;
        currentRadius = Math.Max(currentRadius, w);

        totalNodeDiameter += nodeDiameters[k];

        nc.Next();
      }
    }

    #region Nested type: RadialNodeSequencer

    /// <summary>
    /// Orders nodes by their angle around the center as seen in the current drawing, so the
    /// circular layout keeps the existing cyclic order.
    /// </summary>
    internal class RadialNodeSequencer : INodeCursorProvider
    {
      private Point2D center;

      private readonly CircularLayouter2 layouter;

      public virtual Point2D GetCenter()
      {
        return center;
      }

      public virtual void SetCenter(Point2D value)
      {
        center = value;
      }

      public virtual INodeCursor Nodes(Graph graph)
      {
        if (!(graph is LayoutGraph))
          throw new System.ArgumentException("This sequencer only works for LayoutGraphs");

        LayoutGraph g = (LayoutGraph)graph;

        NodeList sortedNodes = new NodeList(g.oqjttplshogij());
        INodeMap angles = g.ekaggqcndrslh();

        double cx = center.X;
        double cy = center.Y;

        for (INodeCursor nc = g.oqjttplshogij(); nc.Ok; nc.Next())
        {
          Node v = nc.Node;

          // The angle is measured relative to the layouter's root angle, so nodes just past the
          // root angle come first after normalization.
          double angle = Math.Atan2(g.bbqcgsllfo(v) - cy, g.rpfjjhppok(v) - cx) - this.layouter.rootAngle;

          angle = CircularLayouter.NormalizeAngle(angle);
          angles.SetDouble(v, angle);
        }

        sortedNodes.Sort(SortHelper.CreateDoubleComparer(angles));
        // The temporary node map is handed back to the graph once the sort no longer needs it.
        g.olrqiaqbmqbflh(angles);
        
        return sortedNodes.Nodes();
      }

      public RadialNodeSequencer(CircularLayouter2 layouter) {
        this.layouter = layouter;
        center = new Point2D();
      }
    }

    #endregion
  }
}
