/*
 * Compacts an existing layout by running a barycenter-mode ShuffleLayouter repeatedly, optionally
 * after a core layouter has placed the nodes. Each time the nodes moved too far relative to the
 * drawing's size, it spreads the reference centers outward about their centroid and compacts
 * again. Node centers and padded sizes are cached in parallel arrays indexed like the node array.
 * The nested EdgeCostCalculator reads these arrays to turn each overlapping pair of padded boxes
 * into a weighted edge of a work graph, so the arrays must be filled by PerformLayout before it is
 * built.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
  using System;
  using zaldaNia.jalsaTro.Algorithms;
  using zaldaNia.jalsaTro.Algorithms.Geometry;
  using zaldaNia.jalsaTro.Algorithms.Util;
  using zaldaNia.jalsaTro.Util;

  public class OrganicLayouter2 : LayouterBase {
    private ILayouter stage;
    protected LayoutGraph graph;
    protected RandomGenerator random;
    /// <summary>
    /// Reference centers, indexed like nodes; after each round they hold the scaled pre-compaction
    /// positions, not the compactor's output.
    /// </summary>
    protected double[] CenterX;
    protected double[] CenterY;
    /// <summary>
    /// Node sizes plus offset when offset is positive; only the nested calculator reads these.
    /// </summary>
    protected double[] Widths;
    protected double[] Heights;
    protected Node[] nodes;
    double offset;

    public OrganicLayouter2(double minDist)
        : this(new RandomGenerator(42L), minDist) {
    }

    /// <summary>
    /// A null generator is replaced by an unseeded one; the other constructor passes seed 42 so
    /// repeated runs draw the same sequence.
    /// </summary>
    public OrganicLayouter2(RandomGenerator random, double minDist) {
      if (random == null)
        random = new RandomGenerator();
      this.random = random;
      offset = minDist;
    }

    public virtual bool CanLayout(LayoutGraph graph) {
      return stage == null || stage.AcceptsGraph(graph);
    }

    public virtual void PerformLayout(LayoutGraph graph) {
      if (stage != null) {
        stage.ApplyLayout(graph);
      }
      // The core layouter, if any, has already run, so an empty graph leaves only its result.
      if (graph.N < 1) {
        return;
      }

      this.graph = graph;

      nodes = graph.GetNodeArray();
      CenterX = new double[nodes.Length];
      CenterY = new double[nodes.Length];
      Widths = new double[nodes.Length];
      Heights = new double[nodes.Length];

      double sumX = 0;
      double sumY = 0;
      double minX = double.MaxValue;
      double minY = double.MaxValue;
      double maxX = double.MinValue;
      double maxY = double.MinValue;

      // The bounding box uses the unpadded sizes even when Widths and Heights are padded.
      for (int i = nodes.Length - 1; i >= 0; i--) {
        INodeLayout nl = graph.getLayout(nodes[i]);
        if (offset > 0) {
          Widths[i] = nl.Width + offset;
          Heights[i] = nl.Height + offset;
        } else {
          Widths[i] = nl.Width;
          Heights[i] = nl.Height;
        }
        double curX = nl.X + nl.Width / 2;
        double curY = nl.Y + nl.Height / 2;
        sumX += CenterX[i] = curX;
        sumY += CenterY[i] = curY;
        double width = 0.5 * nl.Width;
        double height = 0.5 * nl.Height;
        if (curX + width > maxX) {
          maxX = curX + width;
        }
        if (curX - width < minX) {
          minX = curX - width;
        }
        if (curY + height > maxY) {
          maxY = curY + height;
        }
        if (curY - height < minY) {
          minY = curY - height;
        }
      }

      // Clamped to 1 so a zero-size drawing cannot produce a zero divisor in the movement measure.
      double area = Math.Max((maxX - minX) * (maxY - minY), 1);

      ShuffleLayouter compactor = new ShuffleLayouter();
      compactor.MinimalNodeDistance = this.offset;
      compactor.SimpleModeActive = false;
      compactor.BarycenterModeActive = true;
      compactor.HorizontalOverlapCriterium = EdgeAnchorMode.LessMovement;

      // Allows at most 10 spreading rounds, so Layout runs at most 11 times.
      int index = 10;
      bool repeat;
      do {
        compactor.Layout(graph);

        double sumSquared = 0;
        double maxSquared = 0;
        for (int i = nodes.Length - 1; i >= 0; i--) {
          double dx = CenterX[i] - graph.getCenterX(nodes[i]);
          double dy = CenterY[i] - graph.getCenterY(nodes[i]);
          sumSquared += dx * dx + dy * dy;
          maxSquared = Math.Max(maxSquared, dx * dx + dy * dy);
        }
        sumSquared /= nodes.Length;

        // RMS displacement measured in units of 2.5% of the box side; e.g. area 10000 gives a unit
        // of 2.5, so an RMS shift of 5 yields 2.
        double movement = Math.Sqrt(sumSquared) / (Math.Sqrt(area) * 0.025);
        // index is decremented only when movement exceeds 1.01; the loop also stops once no node
        // moved at least offset.
        repeat = movement > 1.01 && index-- > 0 && Math.Sqrt(maxSquared) >= offset;

        if (repeat) {
          double centerX = sumX / nodes.Length;
          double centerY = sumY / nodes.Length;

          sumX = 0;
          sumY = 0;

          // Grows with movement but is capped at 2; movement 2 gives 1.05 + 0.0707 ≈ 1.12, and
          // area grows by its square to keep the measure scaled to the spread layout.
          double factor = Math.Min(2, 1.05 + Math.Sqrt(movement) * 0.05);
          area *= factor * factor;

          // Scales every reference center away from the old centroid, writes it to the graph and
          // rebuilds the sums for the next centroid.
          for (int i = nodes.Length - 1; i >= 0; i--) {
            sumX += CenterX[i] = centerX + (CenterX[i] - centerX) * factor;
            sumY += CenterY[i] = centerY + (CenterY[i] - centerY) * factor;
            graph.setCenter(nodes[i], CenterX[i], CenterY[i]);
          }
        }
      } while (repeat);
    }

    /// <summary>
    /// Needs graph, nodes and the center arrays already set by PerformLayout.
    /// </summary>
    protected virtual void LoadNodeCenters() {
      for (int i = nodes.Length - 1; i >= 0; i--) {
        CenterX[i] = graph.getCenterX(nodes[i]);
        CenterY[i] = graph.getCenterY(nodes[i]);
      }
    }

    public virtual ILayouter CoreLayouter {
      get { return stage; }
      set { stage = value; }
    }

    /// <summary>
    /// Builds a work graph in which each pair of intersecting padded boxes becomes an edge weighted
    /// by how far the pair must move apart, and records each node's largest such weight.
    /// </summary>
    internal class EdgeCostCalculator : IntersectionCalculator.IIntersectionHandler {
      internal Graph WorkGraph;
      internal Node[] BoxNodes;
      internal PointPath Boxes;
      internal INodeMap EdgeCosts;
      internal IEdgeMap EdgeWeights;
      internal double CurrentMaxCost;
      private readonly OrganicLayouter2 layouter;

      internal EdgeCostCalculator(OrganicLayouter2 layouter, Graph workGraph, Node[] boxNodes, INodeMap edgeCosts, IEdgeMap edgeWeights) {
        this.layouter = layouter;
        this.Boxes = new PointPath();
        this.EdgeWeights = edgeWeights;
        // Boxes are added in front from the last index down, so the first cell holds index 0, the
        // order InitializeBoxes relies on.
        for (int i = layouter.CenterX.Length - 1; i >= 0; i--) {
          RectD r = new RectD(
                              layouter.CenterX[i] - layouter.Widths[i] / 2,
                              layouter.CenterY[i] - layouter.Heights[i] / 2,
                              layouter.Widths[i],
                              layouter.Heights[i]
          );
          this.Boxes.AddFirst(new IndexedBox(i, r));
        }
        this.BoxNodes = boxNodes;
        this.EdgeCosts = edgeCosts;
        this.WorkGraph = workGraph;
      }

      /// <summary>
      /// Refreshes box rectangles from the current center arrays, pairing the i-th cell with index
      /// i.
      /// </summary>
      public virtual void InitializeBoxes() {
        int i = 0;
        for (CellCursor mc = Boxes.FirstCell; mc != null; mc = mc.Succ()) {
          RectD r = new RectD(
                              layouter.CenterX[i] - layouter.Widths[i] / 2,
                              layouter.CenterY[i] - layouter.Heights[i] / 2,
                              layouter.Widths[i],
                              layouter.Heights[i]
          );
          ((IndexedBox) mc.Info).Rect = r;
          i++;
        }
      }

      /// <summary>
      /// Clears old edges and resets every node cost and the maximum to 1 before the intersection
      /// pass calls AddPairCost for each overlapping pair.
      /// </summary>
      public virtual void ComputeCosts() {
        CurrentMaxCost = 1;
        if (WorkGraph.E > 0) {
          for (IEdgeCursor ec = WorkGraph.GetEdgeCursor(); ec.IsValid; ec.Next()) {
            WorkGraph.removeEdge(ec.Edge);
          }
        }
        for (int i = BoxNodes.Length - 1; i >= 0; i--) {
          EdgeCosts.SetDouble(BoxNodes[i], 1);
        }
        IntersectionCalculator.Intersect(Boxes, this);
      }

      public virtual double MaxCost() {
        return CurrentMaxCost;
      }

      /// <summary>
      /// The weight is the ratio of the center distance needed to clear the boxes along their
      /// current direction to the present distance.
      /// </summary>
      public virtual void AddPairCost(object a, object b) {
        IndexedBox da = (IndexedBox) a;
        IndexedBox db = (IndexedBox) b;
        Edge newe = WorkGraph.CreateEdge(BoxNodes[da.Index], BoxNodes[db.Index]);
        int locA = da.Index;
        int locB = db.Index;
        double dx = layouter.CenterX[locB] - layouter.CenterX[locA];
        double dy = layouter.CenterY[locB] - layouter.CenterY[locA];
        double aw = layouter.Widths[locA];
        double ah = layouter.Heights[locA];
        double bw = layouter.Widths[locB];
        double bh = layouter.Heights[locB];
        double length = Math.Sqrt(dx * dx + dy * dy);

        double newEdgeLength;

        // Vertical alignment: heights 10 and 20 at distance 5 give (10+20)/(2·5) = 3.
        if (dx == 0) {
          newEdgeLength = (ah + bh) / (2 * length);
        } else if (dy == 0) {
          newEdgeLength = (aw + bw) / (2 * length);
        } else {
          double tan = dy / dx;
          // Takes whichever of the vertical or horizontal half-size sums is reached first along
          // the direction; dx=3, dy=4 with all sizes 4 gives d=min(3,4)=3, a 5-long offset, weight
          // 5/5 = 1.
          double d = Math.Min(Math.Abs((ah + bh) / (tan * 2)), (aw + bw) * 0.5);
          newEdgeLength = Math.Sqrt(d * d + d * d * tan * tan) / length;
        }
        // Each node keeps the largest weight among its pairs.
        if (EdgeCosts.GetDouble(BoxNodes[locA]) < newEdgeLength) {
          EdgeCosts.SetDouble(BoxNodes[locA], newEdgeLength);
        }
        if (EdgeCosts.GetDouble(BoxNodes[locB]) < newEdgeLength) {
          EdgeCosts.SetDouble(BoxNodes[locB], newEdgeLength);
        }
        if (newEdgeLength > CurrentMaxCost) {
          CurrentMaxCost = newEdgeLength;
        }
        EdgeWeights.SetDouble(newe, newEdgeLength);
      }
    }

    internal class IndexedBox : IBoundingBoxProvider {
      internal int Index;
      internal RectD Rect;

      internal IndexedBox(int index, RectD rect) {
        this.Index = index;
        this.Rect = rect;
      }

      public virtual RectD Bounds {
        get { return Rect; }
      }
    }
  }
}
